/*
 * Builds and saves member purchases. Read helpers pass tenant, product and key-fob lookups to the
 * VelneVik data layer and rethrow any failure. The SaveBill overloads turn a BillingModel into a
 * ClsMemberBilling and create a POS bill, a membership bill or a contract inside one
 * MySqlTransaction; a non-contract bill is written only when IsRevenueClosed reports the purchase
 * date open, and its recognition and invoice/receipt rows are keyed by the Ins_BillingId that bill
 * creation sets, so those calls must follow it. Results reach callers as hand-built JSON strings,
 * except in the overload that takes a caller's transaction, which throws on failure. The slot
 * routine reads a member's existing products for a date range and writes new dates into the
 * caller's table so new products fall into the gaps around them.
 */
using System;
using System.Linq;
using System.Data;
using AldeRix.VelneVik;
using System.Web;

using AldeRix.CylaRio;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using NORROFEN;

using System.Web.Script.Serialization;
using System.Xml.XPath;

namespace PRITANIX
{
    /// <summary>
    /// Every member is static and the class holds no fields; each save either opens its own
    /// transaction or works on the one passed in.
    /// </summary>
    public class purchase
    {
        /// <summary>
        /// Forwards every argument unchanged except Now, which first goes through
        /// Common.ToDateTime; the DataSet comes straight from the VelneVik purchase layer.
        /// </summary>
        public static DataSet GetMemberships(int IntPriTenantID, string IntPriProductTypeID, DataTable ObjPriElligibleCampDt, int IntPriMemberID, bool IsAgreement, DateTime Now, int IntPriAgreementGraceDays, string StrPriShowOnWebsite)
        {
            try
            {
                return AldeRix.VelneVik.purchase.GetMemberships(IntPriTenantID, IntPriProductTypeID, ObjPriElligibleCampDt, IntPriMemberID, IsAgreement, Common.ToDateTime(Now), IntPriAgreementGraceDays, StrPriShowOnWebsite);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Wraps the company and tenant ids as MySqlParameters named p_companyid and p_tenantid and
        /// hands only this array to the data layer.
        /// </summary>
        public static DataSet GetTaxDetails(int companyid, int tenantid)
        {
            try
            {
                MySqlParameter[] arrParams = new MySqlParameter[2];
                arrParams[0] = new MySqlParameter("p_companyid", companyid);
                arrParams[1] = new MySqlParameter("p_tenantid", tenantid);
                return AldeRix.VelneVik.purchase.GetTaxDetails(arrParams);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Unlike GetMemberships, this passes only tenant and product type, with no member,
        /// campaign table, agreement or date arguments.
        /// </summary>
        public static DataSet GetMemberships_Offline(int IntPriTenantID, string IntPriProductTypeID)
        {
            try
            {
                return AldeRix.VelneVik.purchase.GetMemberships_Offline(IntPriTenantID, IntPriProductTypeID);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Returns the data layer's integer unchanged; what a given value means is decided there.
        /// </summary>
        public static int CheckDuplicateContractGroupName(int CenterID, string ContractGroupName)
        {
            int intRes;
            try
            {
                intRes = AldeRix.VelneVik.purchase.CheckDuplicateContractGroupName(CenterID, ContractGroupName);
            }
            catch(Exception e)
            {
                throw e;
            }
            return intRes;
        }
        /// <summary>
        /// Looks up the tenant's membership type named "Individual" with status 1 and returns the
        /// MST_Id of the first row as a string, or an empty string when nothing matches;
        /// GetClsMemberBilling turns that empty string into "0", the approval SaveBill does not.
        /// </summary>
        public static string Membershiptype(int TenantID)
        {
            MySqlParameter[] arrParams = new MySqlParameter[4];
            string MsTypeId = "";
            try
            {
                // The id parameter carries null, so only tenant, status and name are given values.
                arrParams[0] = new MySqlParameter("@MST_Id", null);
                arrParams[1] = new MySqlParameter("@MST_Tenant_Id", TenantID);
                arrParams[2] = new MySqlParameter("@MST_Status", 1);
                arrParams[3] = new MySqlParameter("@MST_Name", "Individual");

                // The using block disposes the table once the id has been copied out as a string.
                using (DataTable dt = AldeRix.VelneVik.MemberCommonDAL.GetAll_Gym_MembershipType(arrParams))
                {
                    if (dt.Rows.Count > 0)
                    {
                        MsTypeId = dt.Rows[0]["MST_Id"].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                arrParams = null;
            }
            return MsTypeId;
        }
        /// <summary>
        /// Reads a group id through the caller's transaction and returns the first column of the
        /// first row as text, or an empty string when the query returns no rows; every membership
        /// row of a bill is then stamped with this value.
        /// </summary>
        public static string SetBillingGroupID(MySqlTransaction tran, int Tenantid)
        {
            DataTable dt = new DataTable();
            string StrBillingGroupId = "";

            try
            {
                dt = AldeRix.VelneVik.MemberCommonDAL.Get_Group_UniqueGroupID(tran, Tenantid);
                if (dt.Rows.Count > 0)
                {
                    StrBillingGroupId = dt.Rows[0][0].ToString();
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return StrBillingGroupId;
        }
        /// <summary>
        /// Saves a new bill or contract under a transaction it opens and disposes itself, and never
        /// throws: errors and exceptions both come back as a JSON string whose success field is
        /// "false". On success the string carries the new bill and receipt ids. POS and membership
        /// bills commit only when ErrorObject is empty, while contract sales are not committed or
        /// rolled back here.
        /// </summary>
        public static string SaveBill(BillingModel ObjBill)
        {
            bool Res = false;
            string StrResult = string.Empty;
            ClsMemberBilling ObjectMemberBilling;

            MySqlTransaction tran = null;
            try
            {
                // The transaction must exist before GetClsMemberBilling, because the group id read
                // inside it and every later write share this transaction.
                tran = NORROFEN.DataProvider.GetTransaction();
                ObjectMemberBilling = GetClsMemberBilling(ObjBill, tran);
                if (ObjBill.ClsContractData == null)
                {
                    // The purchase date is checked against closed accounting periods before
                    // anything is written; if the conversion throws, the catch below turns it into
                    // a failure result.
                    if (!RevenueRecognition.IsRevenueClosed(Convert.ToDateTime(ObjBill.ClsBillingData.Purchasedate), 0, ObjectMemberBilling.Tenantid, tran))
                    {
                        // BillType is compared case-insensitively, so "POS" and "pos" both take
                        // this branch; any other value, including an empty string, makes a
                        // membership bill, and a null BillType throws into the catch.
                        if (ObjBill.ClsBillingData.BillType.ToLower() == "pos")
                        {
                            Res = ObjectMemberBilling.CreatePOSBill();
                            // Runs after CreatePOSBill because it is keyed by Ins_BillingId, which
                            // holds the new bill's id only once the bill exists.
                            RevenueRecognition.Insert_PosRecognition_Product(ObjectMemberBilling.Ins_BillingId, tran, ObjBill.ClsBillingData.Userid);
                        }
                        else
                        {
                            Res = ObjectMemberBilling.CreateMembershipBill();
                            // A membership bill gets two recognition passes, days-based membership
                            // and POS product, both keyed by the new bill id and both on the same
                            // transaction.
                            RevenueRecognition.Insert_MemberShipRecognition_DaysBasedProduct(ObjectMemberBilling.Ins_BillingId, 0, tran, ObjBill.ClsBillingData.Userid);
                            RevenueRecognition.Insert_PosRecognition_Product(ObjectMemberBilling.Ins_BillingId, tran, ObjBill.ClsBillingData.Userid);
                        }
                        // Both bill types finish with the gift-voucher recognition update and the
                        // invoice and receipt detail insert, still inside the open transaction, so
                        // a later rollback discards them too.
                        RevenueRecognition.UpdateDeleteGiftVoucherRecognition(ObjectMemberBilling.Ins_BillingId, tran);
                        OracleFusionData.Insert_BillCreationInvoiceAndReceiptDetails(ObjectMemberBilling.Ins_BillingId, tran);
                    }
                    else
                    {
                        // Nothing has been written for the bill in this case; the added message
                        // sends control to the rollback branch below and becomes the failure text.
                        ObjectMemberBilling.ErrorObject.Add("Accounting period closed for the selected invoice date.");
                    }
                }
                else
                {
                    // GetClsMemberBilling set BillingCycleDate to DateTime.MinValue; only the
                    // contract path replaces it with the request's value.
                    ObjectMemberBilling.BillingCycleDate = ObjBill.ClsBillingData.BillingCycleDate;
                    ObjectMemberBilling.EntContractData = ObjBill.ClsContractData;
                    // With more than one payment line, one fresh GUID is shared so the split
                    // receipts can be linked; for example, a card line and a cash line both get
                    // the same GUID, while a single payment leaves the field unset. A null
                    // ClsPaymentData throws into the catch.
                    if (ObjBill.ClsPaymentData.Length > 1)
                        ObjectMemberBilling.linkedSplitPaymentsReceipt_Guid = Guid.NewGuid().ToString();

                    if (ObjectMemberBilling.CreateContract() > 0)
                    {
                        Res = true;
                    }
                }
                // Success is decided by ErrorObject being empty.
                if (ObjectMemberBilling.ErrorObject.Count == 0)
                {
                    if (tran != null)
                    {
                        // A contract sale's transaction is ended by CreateMembershipBill_Contract;
                        // one it leaves open is rolled back by Dispose in finally.
                        if (tran.Connection != null && ObjBill.ClsContractData == null)
                        {
                            // Commit runs only while the connection is still open; the success
                            // string below is built either way.
                            if (tran.Connection.State != ConnectionState.Closed)
                                tran.Commit();
                        }
                    }
                    
                    // The JSON is assembled by concatenation, so both ids appear as quoted
                    // strings, for example billno "512" and receiptid "730".
                    StrResult = "{\"success\":\"true\",\"message\":\"\",\"billno\":\"" + ObjectMemberBilling.Ins_BillingId.ToString() + "\",\"receiptid\":\"" + ObjectMemberBilling.Ins_ReceiptId.ToString() + "\"}";
                    // Only membership and contract sales gather the member product ids and call
                    // getSessionOwnerDetails; that call comes after the commit and is given no
                    // transaction.
                    if (ObjBill.ClsBillingData.BillType.ToLower() != "pos")
                    {
                        var memberProductIds = (from o in ObjectMemberBilling.Ins_MemberProductInfoids
                                                select o.ToString()).ToArray();
                        ClsMemberBilling.getSessionOwnerDetails(memberProductIds, ObjectMemberBilling.Tenantid, Convert.ToString(ObjectMemberBilling.Userid));
                    }
                }
                else
                {
                    if (tran != null)
                    {
                        if (tran.Connection != null && ObjBill.ClsContractData == null)
                        {
                            if (tran.Connection.State != ConnectionState.Closed)
                                tran.Rollback();
                        }
                    }
                    
                    // Messages are joined with commas and each double quote is escaped with a
                    // backslash so the text stays inside the JSON string; two errors A and B"x
                    // give A,B\"x.
                    StrResult = "{\"success\":\"false\",\"message\":\"" + string.Join(",", ObjectMemberBilling.ErrorObject.ToArray()).Replace("\"", "\\\"") + "\"}";
                }
            }
            catch (Exception e)
            {
                // The catch repeats the rollback rules of the error branch, so a contract sale
                // again gets no rollback here.
                if (tran != null)
                {
                    if (tran.Connection != null && ObjBill.ClsContractData == null)
                    {
                        if (tran.Connection.State != ConnectionState.Closed)
                            tran.Rollback();
                    }
                }
                
                // Carriage returns and line feeds are removed from the exception text so the
                // message stays on one JSON line.
                StrResult = "{\"success\":\"false\",\"message\":\"" + e.Message.Replace("\r", "").Replace("\n", "") + "\"}";
            }
            finally
            {
                ObjectMemberBilling = null;
                ObjBill = null;
                if (tran != null)
                {
                    // Dispose runs on every path, after a commit, a rollback or neither.
                    tran.Dispose();
                }
            }
            return StrResult;
        }
        /// <summary>
        /// Same flow as the first SaveBill, but the caller owns the transaction: nothing here
        /// commits, rolls back or disposes it. Success returns the same JSON string; any failure,
        /// including messages in ErrorObject, leaves as a thrown Exception, so the caller must
        /// decide whether to commit or roll back the work already done on tran.
        /// </summary>
        public static string SaveBill(BillingModel ObjBill, MySqlTransaction tran)
        {
            bool Res = false;
            string StrResult = string.Empty;
            ClsMemberBilling ObjectMemberBilling;
            try
            {

                ObjectMemberBilling = GetClsMemberBilling(ObjBill, tran);
                if (ObjBill.ClsContractData == null)
                {
                    if (!RevenueRecognition.IsRevenueClosed(Convert.ToDateTime(ObjBill.ClsBillingData.Purchasedate), 0, ObjectMemberBilling.Tenantid, tran))
                    {
                        if (ObjBill.ClsBillingData.BillType.ToLower() == "pos")
                        {
                            Res = ObjectMemberBilling.CreatePOSBill();
                            RevenueRecognition.Insert_PosRecognition_Product(ObjectMemberBilling.Ins_BillingId, tran, ObjBill.ClsBillingData.Userid);
                        }
                        else
                        {
                            Res = ObjectMemberBilling.CreateMembershipBill();
                            RevenueRecognition.Insert_MemberShipRecognition_DaysBasedProduct(ObjectMemberBilling.Ins_BillingId, 0, tran, ObjBill.ClsBillingData.Userid);
                            RevenueRecognition.Insert_PosRecognition_Product(ObjectMemberBilling.Ins_BillingId, tran, ObjBill.ClsBillingData.Userid);
                        }
                        RevenueRecognition.UpdateDeleteGiftVoucherRecognition(ObjectMemberBilling.Ins_BillingId, tran);
                        OracleFusionData.Insert_BillCreationInvoiceAndReceiptDetails(ObjectMemberBilling.Ins_BillingId, tran);
                    }
                    else
                    {
                        ObjectMemberBilling.ErrorObject.Add("Accounting period closed for the selected invoice date.");
                    }
                }
                else
                {
                    ObjectMemberBilling.BillingCycleDate = ObjBill.ClsBillingData.BillingCycleDate;
                    ObjectMemberBilling.EntContractData = ObjBill.ClsContractData;
                    if (ObjBill.ClsPaymentData.Length > 1)
                        ObjectMemberBilling.linkedSplitPaymentsReceipt_Guid = Guid.NewGuid().ToString();

                    if (ObjectMemberBilling.CreateContract() > 0)
                    {
                        Res = true;
                    }
                }
                if (ObjectMemberBilling.ErrorObject.Count == 0)
                {
                    
                    StrResult = "{\"success\":\"true\",\"message\":\"\",\"billno\":\"" + ObjectMemberBilling.Ins_BillingId.ToString() + "\",\"receiptid\":\"" + ObjectMemberBilling.Ins_ReceiptId.ToString() + "\"}";
                    // getSessionOwnerDetails runs before the caller has committed, and it is given
                    // no transaction.
                    if (ObjBill.ClsBillingData.BillType.ToLower() != "pos")
                    {
                        var memberProductIds = (from o in ObjectMemberBilling.Ins_MemberProductInfoids
                                                select o.ToString()).ToArray();
                        ClsMemberBilling.getSessionOwnerDetails(memberProductIds, ObjectMemberBilling.Tenantid, Convert.ToString(ObjectMemberBilling.Userid));
                    }
                }
                else
                {
                    // Error messages are joined with commas and their quotes escaped, then thrown;
                    // the catch below receives this exception too.
                    throw new Exception(string.Join(",", ObjectMemberBilling.ErrorObject.ToArray()).Replace("\"", "\\\""));
                }
            }
            catch (Exception e)
            {
                // Every exception, including the one thrown just above, is replaced by a plain
                // Exception carrying only its text with CR and LF removed; the original is not
                // attached as an inner exception.
                throw new Exception(e.Message.Replace("\r", "").Replace("\n", ""));
            }
            return StrResult;
        }
        /// <summary>
        /// Builds the ClsMemberBilling used by the first two SaveBill overloads. It first reads a
        /// billing group id through tran and the tenant's "Individual" membership type id, copies
        /// the request's billing fields, stamps both ids on every membership row, and finally lets
        /// the tenant parameter posdecimal override the request's decimal setting.
        /// </summary>
        private static ClsMemberBilling GetClsMemberBilling(AldeRix.CylaRio.BillingModel ObjBill, MySqlTransaction tran)
        {
            string Groupid = SetBillingGroupID(tran, ObjBill.ClsBillingData.Tenantid);
            string GroupTypeId = Membershiptype(ObjBill.ClsBillingData.Tenantid);
            ClsMemberBilling ObjectMemberBilling = new ClsMemberBilling();
            ObjectMemberBilling.tran = tran;
            ObjectMemberBilling.CurrentDateTime = ObjBill.ClsBillingData.CurrentDateTime;
            ObjectMemberBilling.Tenantid = ObjBill.ClsBillingData.Tenantid;
            ObjectMemberBilling.Memberid = ObjBill.ClsBillingData.Memberid;
            ObjectMemberBilling.Userid = ObjBill.ClsBillingData.Userid;
            ObjectMemberBilling.hidcompulsoryfield = ObjBill.ClsBillingData.hidcompulsoryfield;
            ObjectMemberBilling.BillOwner = ObjBill.ClsBillingData.BillOwner;
            ObjectMemberBilling.productselected = ObjBill.ClsBillingData.productselected;
            // POS bills drop productselected whatever the request sent.
            if (ObjBill.ClsBillingData.BillType.ToLower() == "pos")
                ObjectMemberBilling.productselected = "";
            ObjectMemberBilling.Balance = ObjBill.ClsBillingData.Balance;
            ObjectMemberBilling.ReceiptAmtPaid = ObjBill.ClsBillingData.ReceiptAmtPaid;
            ObjectMemberBilling.BillingAmt = ObjBill.ClsBillingData.BillingAmt;
            ObjectMemberBilling.Additionalpaymentamt = ObjBill.ClsBillingData.Additionalpaymentamt;
            ObjectMemberBilling.membershiptotal = ObjBill.ClsBillingData.membershiptotal;
            ObjectMemberBilling.Emailid = ObjBill.ClsBillingData.Emailid;
            ObjectMemberBilling.Enquirydate = ObjBill.ClsBillingData.Enquirydate;
            ObjectMemberBilling.Memberpurchase_sessionownerrequired = ObjBill.ClsBillingData.Memberpurchase_sessionownerrequired;
            ObjectMemberBilling.Userdiscount = ObjBill.ClsBillingData.Userdiscount;
            ObjectMemberBilling.ReceiptComments = ObjBill.ClsBillingData.ReceiptComments;
            ObjectMemberBilling.Billingname = ObjBill.ClsBillingData.Billingname;
            ObjectMemberBilling.Purchasedate = ObjBill.ClsBillingData.Purchasedate;
            ObjectMemberBilling.ExternalBillno = ObjBill.ClsBillingData.ExternalBillno;
            ObjectMemberBilling.ExternalReceiptno = ObjBill.ClsBillingData.ExternalReceiptno;
            ObjectMemberBilling.TenantPrefix = ObjBill.ClsBillingData.TenantPrefix;
            // Set to DateTime.MinValue here; the contract branches of SaveBill overwrite it
            // afterwards.
            ObjectMemberBilling.BillingCycleDate = DateTime.MinValue;
            ObjectMemberBilling.posdecimal = ObjBill.ClsBillingData.posdecimal;
            // Called after the fields above have been copied, so any of them it reads already hold
            // the request's values.
            ObjectMemberBilling.SetMemberEnquiryDate();
            ObjectMemberBilling.Groupid = Groupid;
            ObjectMemberBilling.iscreditcarddeailscompulsory = ObjBill.iscreditcarddeailscompulsory;
            ObjectMemberBilling.isdebitcarddeailscompulsory = ObjBill.isdebitcarddeailscompulsory;
            ObjectMemberBilling.BillAtId = ObjBill.ClsBillingData.BillAtId;
            ObjectMemberBilling.BillForId = ObjBill.ClsBillingData.BillForId;
            ObjectMemberBilling.Companyid = ObjBill.Companyid;
            ObjectMemberBilling.EntGroupMembersForContract = ObjBill.ClsGroupMembersForContract;
            ObjectMemberBilling.ac_CardNo = ObjBill.ClsBillingData.ac_CardNo;
            ObjectMemberBilling.createdByName = ObjBill.ClsBillingData.createdByName;
            ObjectMemberBilling.BillType = ObjBill.ClsBillingData.BillType;

            {
                // Each membership row gets the same group payment id, and an empty type id becomes
                // "0"; for a tenant with no "Individual" type, Membershiptype returns "" and every
                // row gets "0". A null ClsMembershipData throws here.
                foreach (var item in ObjBill.ClsMembershipData)
                {
                    item.Mepi_GroupPaymentId = Groupid;
                    item.Mepi_GroupTypeId = string.IsNullOrEmpty(GroupTypeId) ? "0" : GroupTypeId;
                }
            }
            ObjectMemberBilling.EntMemberships = ObjBill.ClsMembershipData;
            ObjectMemberBilling.EntMembershipsOrg = ObjBill.ClsMembershipDataOrg;
            // A null additional-payment array becomes an empty one for EntAdditionalPayments,
            // while _AllAdditionalPayment, which DtSaveAdditionalPayment reads, keeps the value
            // exactly as given.
            ObjectMemberBilling.EntAdditionalPayments = ObjBill.ClsAdditionalPaymentData == null ? new ClsAdditionalPaymentData[0] : ObjBill.ClsAdditionalPaymentData;
            ObjectMemberBilling._AllAdditionalPayment = ObjBill.ClsAdditionalPaymentData;
            ObjectMemberBilling.EntAdditionalPaymentsOrg = ObjBill.ClsAdditionalPaymentDataOrg;
            ObjectMemberBilling.EntPayment = ObjBill.ClsPaymentData;
            ObjectMemberBilling.EntPaymentOrg = ObjBill.ClsPaymentDataOrg;
            ObjectMemberBilling.EntFollowupData = ObjBill.ClsFollowupData;
            ObjectMemberBilling.isagreementenabled = ObjBill.isagreementenabled;
            ObjectMemberBilling.iselasticsearchenable = ObjBill.iselasticsearchenable;
            ObjectMemberBilling.es_index = ObjBill.es_index;
            // The tenant's stored "posdecimal" parameter wins over the value copied from the
            // request, and the request's value stays when no row comes back; for example,
            // prm_value "3" sets posdecimal to 3.
            DataTable dt = ClsMemberBilling.get_gymParameter("posdecimal", false, Convert.ToString(ObjectMemberBilling.Tenantid));
            if (dt.Rows.Count > 0)
            {
                ObjectMemberBilling.posdecimal = Convert.ToInt32(dt.Rows[0]["prm_value"]);
            }
            return ObjectMemberBilling;
        }
        /// <summary>
        /// Handles a workflow approval for a pending bill under its own transaction. When
        /// finalapproval is true it builds the billing object inline, creates the bill or contract,
        /// links the new bill id to workflow request RequestID and commits both together; otherwise
        /// it only records the approval step and commits. Like the first overload, it reports
        /// through a JSON string rather than throwing.
        /// </summary>
        public static string SaveBill(bool IsWorkflowApproval, long IntPriID, short IntPriStatus, string StrPriReason, DateTime DatApprovalDate, int IntPriTenantID, bool finalapproval, int RequestID, int MemberID, BillingModel ObjBill)
        {
            bool Res = false;
            string StrResult = string.Empty;
            ClsMemberBilling ObjectMemberBilling;
            MySqlTransaction tran = null;
            string Groupid = "";
            string GrouptypeID = "";
            try
            {
                // The membership type id is read before the transaction opens and in both
                // branches, though only the final-approval branch uses it.
                GrouptypeID = Membershiptype(IntPriTenantID);
                tran = NORROFEN.DataProvider.GetTransaction();
                if (finalapproval)
                {
                    if (ObjBill.ClsBillingData.BillType.ToLower() == "pos")
                    {
                        // POS approvals use the fixed group id "0" and skip the group id read;
                        // other bill types get a fresh one through the transaction.
                        Groupid = "0";
                    }
                    else
                    {
                        Groupid = SetBillingGroupID(tran, ObjBill.ClsBillingData.Tenantid);
                    }
                    ObjectMemberBilling = new ClsMemberBilling();
                    ObjectMemberBilling.tran = tran;
                    ObjectMemberBilling.CurrentDateTime = ObjBill.ClsBillingData.CurrentDateTime;
                    ObjectMemberBilling.Tenantid = ObjBill.ClsBillingData.Tenantid;
                    ObjectMemberBilling.Memberid = ObjBill.ClsBillingData.Memberid;
                    ObjectMemberBilling.Userid = ObjBill.ClsBillingData.Userid;
                    ObjectMemberBilling.hidcompulsoryfield = ObjBill.ClsBillingData.hidcompulsoryfield;
                    ObjectMemberBilling.BillOwner = ObjBill.ClsBillingData.BillOwner;
                    ObjectMemberBilling.productselected = ObjBill.ClsBillingData.productselected;
                    if (ObjBill.ClsBillingData.BillType.ToLower() == "pos")
                        ObjectMemberBilling.productselected = "";
                    ObjectMemberBilling.Balance = ObjBill.ClsBillingData.Balance;
                    ObjectMemberBilling.ReceiptAmtPaid = ObjBill.ClsBillingData.ReceiptAmtPaid;
                    ObjectMemberBilling.BillingAmt = ObjBill.ClsBillingData.BillingAmt;
                    ObjectMemberBilling.Additionalpaymentamt = ObjBill.ClsBillingData.Additionalpaymentamt;
                    ObjectMemberBilling.membershiptotal = ObjBill.ClsBillingData.membershiptotal;
                    ObjectMemberBilling.Emailid = ObjBill.ClsBillingData.Emailid;
                    ObjectMemberBilling.Enquirydate = ObjBill.ClsBillingData.Enquirydate;
                    ObjectMemberBilling.Memberpurchase_sessionownerrequired = ObjBill.ClsBillingData.Memberpurchase_sessionownerrequired;
                    ObjectMemberBilling.Userdiscount = ObjBill.ClsBillingData.Userdiscount;
                    ObjectMemberBilling.ReceiptComments = ObjBill.ClsBillingData.ReceiptComments;
                    ObjectMemberBilling.Billingname = ObjBill.ClsBillingData.Billingname;
                    ObjectMemberBilling.Purchasedate = ObjBill.ClsBillingData.Purchasedate;
                    ObjectMemberBilling.ExternalBillno = ObjBill.ClsBillingData.ExternalBillno;
                    ObjectMemberBilling.ExternalReceiptno = ObjBill.ClsBillingData.ExternalReceiptno;
                    ObjectMemberBilling.TenantPrefix = ObjBill.ClsBillingData.TenantPrefix;
                    ObjectMemberBilling.BillingCycleDate = DateTime.MinValue;
                    ObjectMemberBilling.posdecimal = ObjBill.ClsBillingData.posdecimal;
                    ObjectMemberBilling.iscreditcarddeailscompulsory = ObjBill.iscreditcarddeailscompulsory;
                    ObjectMemberBilling.isdebitcarddeailscompulsory = ObjBill.isdebitcarddeailscompulsory;
                    ObjectMemberBilling.Companyid = ObjBill.Companyid;
                    ObjectMemberBilling.SetMemberEnquiryDate();
                    ObjectMemberBilling.Groupid = Groupid;
                    ObjectMemberBilling.ac_CardNo = ObjBill.ClsBillingData.ac_CardNo;
                    ObjectMemberBilling.createdByName = ObjBill.ClsBillingData.createdByName;

                    {
                        foreach (var item in ObjBill.ClsMembershipData)
                        {
                            item.Mepi_GroupPaymentId = Groupid;
                            // The type id is assigned as read, so it can be an empty string here,
                            // where GetClsMemberBilling would use "0".
                            item.Mepi_GroupTypeId = GrouptypeID;
                        }
                    }
                    ObjectMemberBilling.EntMemberships = ObjBill.ClsMembershipData;
                    ObjectMemberBilling.EntMembershipsOrg = ObjBill.ClsMembershipDataOrg;
                    // Unlike GetClsMemberBilling, a null additional-payment array is passed on as
                    // null, and _AllAdditionalPayment, EntGroupMembersForContract, BillType and
                    // the posdecimal lookup are not set here.
                    ObjectMemberBilling.EntAdditionalPayments = ObjBill.ClsAdditionalPaymentData;
                    ObjectMemberBilling.EntAdditionalPaymentsOrg = ObjBill.ClsAdditionalPaymentDataOrg;
                    ObjectMemberBilling.EntPayment = ObjBill.ClsPaymentData;
                    ObjectMemberBilling.EntPaymentOrg = ObjBill.ClsPaymentDataOrg;
                    ObjectMemberBilling.EntFollowupData = ObjBill.ClsFollowupData;
                    ObjectMemberBilling.BillAtId = ObjBill.ClsBillingData.BillAtId;
                    ObjectMemberBilling.BillForId = ObjBill.ClsBillingData.BillForId;
                    ObjectMemberBilling.isagreementenabled = ObjBill.isagreementenabled;
                    ObjectMemberBilling.iselasticsearchenable = ObjBill.iselasticsearchenable;
                    ObjectMemberBilling.es_index = ObjBill.es_index;
                    // SetGlobalParameters is called once all fields are copied and before any bill
                    // or contract is created.
                    ObjectMemberBilling.SetGlobalParameters();
                    // Empty external bill and receipt numbers are each filled with their own new
                    // GUID string, so the two never share a value.
                    if (string.IsNullOrEmpty(ObjectMemberBilling.ExternalBillno))
                        ObjectMemberBilling.ExternalBillno = Guid.NewGuid().ToString();
                    if (string.IsNullOrEmpty(ObjectMemberBilling.ExternalReceiptno))
                        ObjectMemberBilling.ExternalReceiptno = Guid.NewGuid().ToString();
                    if (ObjBill.ClsContractData == null)
                    {
                        // Without IsWorkflowApproval, a non-contract request creates no bill here;
                        // unless ErrorObject already holds a message, the code below still updates
                        // the workflow request with whatever Ins_BillingId holds and commits.
                        if (IsWorkflowApproval)
                        {
                            if (!RevenueRecognition.IsRevenueClosed(Convert.ToDateTime(ObjBill.ClsBillingData.Purchasedate), 0, ObjectMemberBilling.Tenantid, tran))
                            {
                                if (ObjBill.ClsBillingData.BillType.ToLower() == "pos")
                                {
                                    Res = ObjectMemberBilling.CreatePOSBill();
                                    RevenueRecognition.Insert_PosRecognition_Product(ObjectMemberBilling.Ins_BillingId, tran, ObjBill.ClsBillingData.Userid);
                                }
                                else
                                {
                                    Res = ObjectMemberBilling.CreateMembershipBill();
                                    RevenueRecognition.Insert_MemberShipRecognition_DaysBasedProduct(ObjectMemberBilling.Ins_BillingId, 0, tran, ObjBill.ClsBillingData.Userid);
                                    RevenueRecognition.Insert_PosRecognition_Product(ObjectMemberBilling.Ins_BillingId, tran, ObjBill.ClsBillingData.Userid);
                                }
                                RevenueRecognition.UpdateDeleteGiftVoucherRecognition(ObjectMemberBilling.Ins_BillingId, tran);
                                OracleFusionData.Insert_BillCreationInvoiceAndReceiptDetails(ObjectMemberBilling.Ins_BillingId, tran);
                            }
                            else
                            {
                                ObjectMemberBilling.ErrorObject.Add("Accounting period closed for the selected invoice date.");
                            }
                        }
                    }
                    else
                    {
                        ObjectMemberBilling.BillingCycleDate = ObjBill.ClsBillingData.BillingCycleDate;
                        ObjectMemberBilling.EntContractData = ObjBill.ClsContractData;
                        // This contract path does not set linkedSplitPaymentsReceipt_Guid, unlike
                        // the other SaveBill overloads.
                        if (ObjectMemberBilling.CreateContract() > 0)
                        {
                            Res = true;
                        }
                    }
                    if (ObjectMemberBilling.ErrorObject.Count == 0)
                    {
                        // The workflow update runs on the same transaction before the commit, so
                        // the bill and the request change are committed or rolled back together.
                        WorkflowBLL.FunUpdateWorkflowRequest(tran, Convert.ToInt64(RequestID), ObjectMemberBilling.Ins_BillingId, MemberID, DatApprovalDate);
                        if (tran != null)
                        {
                            if (tran.Connection != null)
                            {
                                // The success string is built only inside this check; if tran is
                                // null or its connection is closed, nothing commits and an empty
                                // string is returned.
                                if (tran.Connection.State != ConnectionState.Closed)
                                {
                                    tran.Commit();
                                    StrResult = "{\"success\":\"true\",\"message\":\"\",\"billno\":\"" + ObjectMemberBilling.Ins_BillingId.ToString() + "\",\"receiptid\":\"" + ObjectMemberBilling.Ins_ReceiptId.ToString() + "\"}";

                                    if (ObjBill.ClsBillingData.BillType.ToLower() != "pos")
                                    {
                                        var memberProductIds = (from o in ObjectMemberBilling.Ins_MemberProductInfoids
                                                                select o.ToString()).ToArray();
                                        ClsMemberBilling.getSessionOwnerDetails(memberProductIds, ObjectMemberBilling.Tenantid, Convert.ToString(ObjectMemberBilling.Userid));
                                    }
                                    
                                }
                            }
                        }
                        
                    }
                    else
                    {
                        if (tran != null)
                        {
                            if (tran.Connection != null)
                            {
                                if (tran.Connection.State != ConnectionState.Closed)
                                    tran.Rollback();
                            }
                        }
                        
                        // Messages are joined with commas after the rollback.
                        StrResult = "{\"success\":\"false\",\"message\":\"" + string.Join(",", ObjectMemberBilling.ErrorObject.ToArray()) + "\"}";
                    }
                }
                else
                {
                    // A non-final step creates no bill; it records status, reason and date against
                    // workflow item IntPriID and commits.
                    WorkflowBLL.FunApproveWorkflowRequest(tran, IntPriID, IntPriStatus, StrPriReason, DatApprovalDate);
                    if (tran != null)
                    {
                        if (tran.Connection != null)
                        {
                            if (tran.Connection.State != ConnectionState.Closed)
                                tran.Commit();
                        }
                    }
                    
                    StrResult = "{\"success\":\"true\",\"message\":\"Request approved successfully.\"}";
                }
            }
            catch (Exception e)
            {
                // Any exception rolls back while the connection is open, whether it came from bill
                // creation, the workflow update or the commit itself.
                if (tran != null)
                {
                    if (tran.Connection != null)
                    {
                        if (tran.Connection.State != ConnectionState.Closed)
                            tran.Rollback();
                    }
                }
                
                // The exception text goes into the result unchanged.
                StrResult = "{\"success\":\"false\",\"message\":\"" + e.Message + "\"}";
            }
            finally
            {
                ObjectMemberBilling = null;
                ObjBill = null;
                if (tran != null)
                {
                    tran.Dispose();
                }
            }
            return StrResult;
        }
        /// <summary>
        /// Asks the slot routine for dates from startdate up to a fixed far-off bound, then
        /// rewrites row ictr of the returned table, which is dt itself. Both new dates are
        /// reformatted as "dd MMM yyyy" and copied into startdate and enddate; with occurances
        /// above zero, enddate becomes activation plus ValidDays times occurances. For example,
        /// ValidDays 30 and occurances 3 put enddate 90 days after activation, where the slot
        /// routine set NewExpiryDate 29 days after it. ictr must index an existing row, and the
        /// count check guards only an empty table.
        /// </summary>
        private static DataTable GetSlots(int ProductID, int ValidDays, int TenantID, string ProductType, int Memberid, int occurances,
            string startdate, DataTable dt, int ictr)
        {
            DataTable dtslot;
            try
            {
                dtslot = FunGetSlotForOverlappingProduct_MUltipleProductType(dt, Memberid, TenantID,
                    ProductType, startdate, "30-Dec-3000");
                if (dtslot.Rows.Count > 0)
                {
                    dtslot.Rows[ictr]["NewActivationDate"] = Convert.ToDateTime(dtslot.Rows[ictr]["NewActivationDate"]).ToString("dd MMM yyyy");
                    dtslot.Rows[ictr]["NewExpiryDate"] = Convert.ToDateTime(dtslot.Rows[ictr]["NewExpiryDate"]).ToString("dd MMM yyyy");
                    dtslot.Rows[ictr]["startdate"] = dtslot.Rows[ictr]["NewActivationDate"];
                    dtslot.Rows[ictr]["enddate"] = dtslot.Rows[ictr]["NewExpiryDate"];
                    if (occurances > 0)
                    {
                        dtslot.Rows[ictr]["enddate"] = Convert.ToDateTime(dtslot.Rows[ictr]["NewActivationDate"]).AddDays((ValidDays * occurances)).ToString("dd-MMM-yyyy");
                    }

                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return dtslot;
        }

        /// <summary>
        /// Fills a new row for the existing-records table from a source row and the chosen dates.
        /// The activationdate write sits in an empty catch, so a failure there is ignored and the
        /// two mepi date columns are still set.
        /// </summary>
        private static void FunAddNewCampProduct(DataRowView ObjPriNewProductRow, ref DataRow ObjPriRow, string StrPriActDate, string StrPriExpDate)
        {
            ObjPriRow["prod_productID"] = ObjPriNewProductRow["prod_productID"];
            try
            {
                ObjPriRow["activationdate"] = StrPriActDate;
            }
            catch (Exception)
            {
            }
            ObjPriRow["mepi_activationdate"] = StrPriActDate;
            ObjPriRow["mepi_expirydate"] = StrPriExpDate;
        }
        /// <summary>
        /// Assigns NewActivationDate and NewExpiryDate to the rows of ObjPriProductsDt and returns
        /// that same table, changed in place. Existing records for the member, product type and
        /// tenant between actdate and expdate come from PROC_CHECKDUPLICATEFORPRODUCT. With none,
        /// each undated row starts on actdate or right after the latest dated row of its type. With
        /// some, new products, longest first, go before the earliest record or into the first gap
        /// after one, and each placement is added to the existing-records table so later products
        /// see it as taken.
        /// </summary>
        public static DataTable FunGetSlotForOverlappingProduct_MUltipleProductType(DataTable ObjPriProductsDt, int memberid, int tenantid, string producttype, string actdate, string expdate, string memberProductInfoId = null)
        {
            DataRow dr = null;
            DataTable dtcamprecord = new DataTable();
            MySqlParameter[] arrParams = new MySqlParameter[6];
            string StrActivaionDate = null;
            string StrExpiryDate = null;
            int intValidDays = 0;
            DataView dvNewCampProducts = new DataView();
            DataView dvExistingCamp = new DataView();
            bool blnAdded = false;
            DataView dv = null;
            try
            {
                // memberProductInfoId defaults to null and is passed as given.
                arrParams[0] = new MySqlParameter("@MemberProductinfoid", memberProductInfoId);
                arrParams[1] = new MySqlParameter("@Memberid", memberid);
                arrParams[2] = new MySqlParameter("@activationfrom", actdate);
                arrParams[3] = new MySqlParameter("@activationto", expdate);
                arrParams[4] = new MySqlParameter("@mepi_prodtype", producttype);
                arrParams[5] = new MySqlParameter("@tenantid", tenantid);
                // The query runs on a connection from GetConnection, outside any transaction a
                // caller holds, and only its first table is used.
                dtcamprecord = SqlHelper.ExecuteDataset(NORROFEN.DataProvider.GetConnection(), "PROC_CHECKDUPLICATEFORPRODUCT", arrParams).Tables[0];

                using (dtcamprecord)
                {
                    // Both columns are added together when NewActivationDate is missing; created
                    // without a type, they hold strings.
                    if (!(ObjPriProductsDt.Columns.Contains("NewActivationDate")))
                    {
                        ObjPriProductsDt.Columns.Add("NewActivationDate");
                        ObjPriProductsDt.Columns.Add("NewExpiryDate");
                    }
                    ObjPriProductsDt.AcceptChanges();

                    // An empty product table comes back unchanged apart from the added columns.
                    if (ObjPriProductsDt.Rows.Count > 0)
                    {
                        if (dtcamprecord.Rows.Count > 0)
                        {

                            dvNewCampProducts = new DataView(ObjPriProductsDt);
                            // Longest products are placed first, so a 90-day product gets the
                            // first gap before a 30-day one is tried.
                            dvNewCampProducts.Sort = "prod_ValidDays desc";

                            foreach (DataRowView dRVNewProducts in dvNewCampProducts)
                            {
                                // Rebuilt for each product, sorted by activationdate, so rows
                                // added for earlier products are included.
                                dvExistingCamp = new DataView(dtcamprecord);
                                dvExistingCamp.Sort = "activationdate";
                                dv = new DataView(ObjPriProductsDt);

                                //Product Valid Days
                                intValidDays = Convert.ToInt32(dRVNewProducts["prod_ValidDays"]);

                                //Now compare and take the decission

                                //1.First existing camp products against new camp products
                                if (intValidDays < (Convert.ToDateTime(dvExistingCamp[0]["mepi_activationdate"]) - Convert.ToDateTime(actdate)).TotalDays)
                                {
                                    // The product fits before the earliest existing record when
                                    // its valid days are fewer than the days from actdate to that
                                    // record's activation; for example, if that record starts 40
                                    // days after actdate, a 30-day product gets actdate and an
                                    // expiry 29 days later.
                                    StrActivaionDate = actdate;
                                    // Expiry is inclusive: activation plus valid days minus one,
                                    // and a zero-day product expires on its activation day.
                                    StrExpiryDate = Convert.ToDateTime(StrActivaionDate).AddDays((intValidDays > 0 ? intValidDays - 1 : 0)).ToString("dd MMM yyyy");

                                    dRVNewProducts["NewActivationDate"] = StrActivaionDate;
                                    dRVNewProducts["NewExpiryDate"] = StrExpiryDate;
                                    dr = dtcamprecord.NewRow();
                                    FunAddNewCampProduct(dvExistingCamp[0], ref dr, StrActivaionDate, StrExpiryDate);
                                    dtcamprecord.Rows.Add(dr);
                                    dvNewCampProducts.Table.AcceptChanges();

                                }
                                else
                                {
                                    // Existing records are walked in activation order; with a
                                    // single record, j = 0 is also the last index, and since the
                                    // first branch needs more than one record, that record goes to
                                    // the last-record branch.
                                    for (int j = 0; j <= dvExistingCamp.Count - 1; j++)
                                    {
                                        // The first record, when there are more, checks the gap
                                        // between its expiry and the second record's activation.
                                        if (j == 0 & dvExistingCamp.Count > 1)
                                        {
                                            //Check new camp is between first row is first and second record
                                            dv.RowFilter = "NewActivationDate >= #" + dvExistingCamp[j]["mepi_expirydate"] + "# and NewExpiryDate <= #" + dvExistingCamp[j + 1]["mepi_activationdate"] + "#";
                                            // dv covers every row of ObjPriProductsDt, so any new
                                            // product already dated inside this gap counts, and
                                            // the loop moves to the next record without placing
                                            // this one here.
                                            if (dv.Count > 0)
                                            {
                                                //It is okay because this record is present in the collection
                                                continue;
                                            }
                                            else
                                            {
                                                //Check whether days of products can be fit into the datetime range
                                                if (intValidDays < (Convert.ToDateTime(dvExistingCamp[j + 1]["mepi_activationdate"]) - Convert.ToDateTime(dvExistingCamp[j]["mepi_expirydate"])).TotalDays)
                                                {
                                                    //Inseting data into campProduct collection and existing camp stock table so that next camp will reflect
                                                    StrActivaionDate = Convert.ToDateTime(dvExistingCamp[j]["mepi_expirydate"]).AddDays(1).ToString("dd MMM yyyy");
                                                    // The gap opens the day after the record's expiry;
                                                    // for example, with the record expiring on day 20
                                                    // and the next starting on day 60, a 30-day product
                                                    // (30 < 40) gets days 21 to 50.
                                                    StrExpiryDate = Convert.ToDateTime(StrActivaionDate).AddDays((intValidDays > 0 ? intValidDays - 1 : 0)).ToString("dd MMM yyyy");
                                                    dRVNewProducts["NewActivationDate"] = StrActivaionDate;
                                                    dRVNewProducts["NewExpiryDate"] = StrExpiryDate;
                                                    dr = dtcamprecord.NewRow();
                                                    FunAddNewCampProduct(dRVNewProducts, ref dr, StrActivaionDate, StrExpiryDate);
                                                    dtcamprecord.Rows.Add(dr);
                                                    dvNewCampProducts.Table.AcceptChanges();
                                                    // break ends the walk over existing records with
                                                    // this product placed; control goes to the next new
                                                    // product.
                                                    break;
                                                }
                                            }

                                        }
                                        else if (j == dvExistingCamp.Count - 1)
                                        {
                                            //This check is applicable for last record of existing camp, 
                                            //the new camp exists betweent last product and membership expiry date

                                            dv.RowFilter = "NewActivationDate >= #" + dvExistingCamp[j]["mepi_expirydate"] + "# and NewExpiryDate <= #" + expdate + "#";

                                            // For the last record the gap runs from its expiry to
                                            // expdate; if a new product is already dated there,
                                            // the loop ends without placing this one.
                                            if (dv.Count > 0)
                                            {
                                                //It is okay because this record is present in the collection
                                                continue;
                                            }
                                            else
                                            {
                                                //Check whether days of products can be fit into the datetime range
                                                if (intValidDays < (Convert.ToDateTime(dvExistingCamp[j]["mepi_expirydate"]) - Convert.ToDateTime(expdate)).TotalDays)
                                                {
                                                    //Inseting data into campProduct collection and existing camp stock table so that next camp will reflect
                                                    StrActivaionDate = Convert.ToDateTime(dvExistingCamp[j]["mepi_expirydate"]).AddDays(1).ToString("dd MMM yyyy");
                                                    StrExpiryDate = Convert.ToDateTime(StrActivaionDate).AddDays((intValidDays > 0 ? intValidDays - 1 : 0)).ToString("dd MMM yyyy");
                                                    dRVNewProducts["NewActivationDate"] = StrActivaionDate;
                                                    dRVNewProducts["NewExpiryDate"] = StrExpiryDate;
                                                    dr = dtcamprecord.NewRow();
                                                    FunAddNewCampProduct(dRVNewProducts, ref dr, StrActivaionDate, StrExpiryDate);
                                                    dtcamprecord.Rows.Add(dr);
                                                    dvNewCampProducts.Table.AcceptChanges();
                                                    break;
                                                }
                                                else
                                                {
                                                    //You can fit this camp into existing camp
                                                    StrActivaionDate = Convert.ToDateTime(dvExistingCamp[j]["mepi_expirydate"]).AddDays(1).ToString("dd MMM yyyy");
                                                    // Same dates as the branch above: whether or not the
                                                    // test passes, a product reaching the last record
                                                    // starts the day after it expires, and expdate does
                                                    // not limit its expiry.
                                                    StrExpiryDate = Convert.ToDateTime(StrActivaionDate).AddDays((intValidDays > 0 ? intValidDays - 1 : 0)).ToString("dd MMM yyyy");
                                                    dRVNewProducts["NewActivationDate"] = StrActivaionDate;
                                                    dRVNewProducts["NewExpiryDate"] = StrExpiryDate;
                                                    dr = dtcamprecord.NewRow();
                                                    FunAddNewCampProduct(dRVNewProducts, ref dr, StrActivaionDate, StrExpiryDate);
                                                    dtcamprecord.Rows.Add(dr);
                                                    dvNewCampProducts.Table.AcceptChanges();
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            //Check new camp is between this record and the next record
                                            dv.RowFilter = "NewActivationDate >= #" + dvExistingCamp[j]["mepi_expirydate"] + "# and NewExpiryDate <= #" + dvExistingCamp[j + 1]["mepi_activationdate"] + "#";

                                            // A middle record checks the gap up to the next
                                            // record's activation and, as with the first record,
                                            // skips it when a new product already lies there.
                                            if (dv.Count > 0)
                                            {
                                                //It is okay because this record is present in the collection
                                                continue;
                                            }
                                            else
                                            {
                                                //Check whether days of products can be fit into the datetime range
                                                if (intValidDays < (Convert.ToDateTime(dvExistingCamp[j + 1]["mepi_activationdate"]) - Convert.ToDateTime(dvExistingCamp[j]["mepi_expirydate"])).TotalDays && dvExistingCamp.Count > 1)
                                                {
                                                    //Inseting data into campProduct collection and existing camp stock table so that next camp will reflect
                                                    StrActivaionDate = Convert.ToDateTime(dvExistingCamp[j]["mepi_expirydate"]).AddDays(1).ToString("dd MMM yyyy");
                                                    // Placed the day after record j expires when the
                                                    // product's days are fewer than the gap; otherwise
                                                    // the walk goes on to the next record.
                                                    StrExpiryDate = Convert.ToDateTime(StrActivaionDate).AddDays((intValidDays > 0 ? intValidDays - 1 : 0)).ToString("dd MMM yyyy");
                                                    dRVNewProducts["NewActivationDate"] = StrActivaionDate;
                                                    dRVNewProducts["NewExpiryDate"] = StrExpiryDate;
                                                    dr = dtcamprecord.NewRow();
                                                    FunAddNewCampProduct(dRVNewProducts, ref dr, StrActivaionDate, StrExpiryDate);
                                                    dtcamprecord.Rows.Add(dr);
                                                    dvNewCampProducts.Table.AcceptChanges();
                                                    break;
                                                }
                                            }
                                        }

                                        // Reached only when a record neither skipped nor placed
                                        // the product; continue and break both bypass these two
                                        // lines.
                                        dtcamprecord.DefaultView.Sort = "activationdate";
                                        ObjPriProductsDt.AcceptChanges();
                                    }


                                }
                            }
                        }
                        else
                        {
                            DataView dvTempView = null;
                            for (int i = 0; i <= ObjPriProductsDt.Rows.Count - 1; i++)
                            {
                                // Only rows still without NewActivationDate are assigned, so rows
                                // dated earlier in this loop keep their dates.
                                if (System.DBNull.Value.Equals(ObjPriProductsDt.Rows[i]["NewActivationDate"]))
                                {

                                    //Date overlapping for single membership when paying its first and higher membership products
                                    if (Convert.ToInt32(ObjPriProductsDt.Compute("count(producttype)", "producttype=" + producttype + " and prod_productid <> " + ObjPriProductsDt.Rows[i]["prod_productid"])) > 0)
                                    {
                                        dvTempView = new DataView(ObjPriProductsDt);
                                        dvTempView.RowFilter = "producttype=" + producttype;
                                        dvTempView.Sort = "NewExpiryDate Desc";
                                        // When another product of the same type is in the table
                                        // and one of that type already has dates, this row starts
                                        // the day after the latest NewExpiryDate among that type.
                                        // The loop then goes on to the next undated row.
                                        if (!System.DBNull.Value.Equals(dvTempView[0]["NewExpiryDate"]))
                                        {
                                            // For example, if the latest dated row of the type
                                            // expires on day 29 and this row has 30 valid days, it
                                            // gets days 30 to 59.
                                            ObjPriProductsDt.Rows[i]["NewActivationDate"] = Convert.ToDateTime(dvTempView[0]["NewExpiryDate"]).AddDays(1);
                                            ObjPriProductsDt.Rows[i]["NewExpiryDate"] = Convert.ToDateTime(ObjPriProductsDt.Rows[i]["NewActivationDate"]).AddDays((Convert.ToInt32(ObjPriProductsDt.Rows[i]["prod_ValidDays"]) - 1));
                                            continue;
                                        }
                                    }

                                    // Otherwise the row starts on actdate and expires valid days
                                    // minus one later; a 1-day product starts and expires on
                                    // actdate.
                                    ObjPriProductsDt.Rows[i]["NewActivationDate"] = actdate;
                                    ObjPriProductsDt.Rows[i]["NewExpiryDate"] = Convert.ToDateTime(actdate).AddDays((Convert.ToInt32(ObjPriProductsDt.Rows[i]["prod_ValidDays"]) - 1));

                                }
                            }
                        }
                        // Accepts the new dates so the table comes back with no pending changes.
                        ObjPriProductsDt.AcceptChanges();

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            // The returned table is the one passed in, so the caller's reference already holds the
            // new dates.
            return ObjPriProductsDt;
        }
        /// <summary>
        /// Adds a receipt to an existing bill, Billid, under a transaction it opens itself, and
        /// reports through the same JSON shape as SaveBill. It copies only the billing fields the
        /// receipt uses, and there is no revenue-period check and no group id.
        /// </summary>
        public static string SaveReceipt(BillingModel ObjBill)
        {
            bool Res = false;
            string StrResult = string.Empty;
            ClsMemberBilling ObjectMemberBilling = null;
            MySqlTransaction tran = null;
            try
            {
                tran = NORROFEN.DataProvider.GetTransaction();
                ObjectMemberBilling = new ClsMemberBilling();
                ObjectMemberBilling.tran = tran;
                ObjectMemberBilling.Tenantid = ObjBill.ClsBillingData.Tenantid;
                // Ins_BillingId starts as the request's Billid, so the billno returned is that id
                // unless CreateMembershipReceipt changes it.
                ObjectMemberBilling.Ins_BillingId = ObjBill.ClsBillingData.Billid;
                ObjectMemberBilling.Purchasedate = ObjBill.ClsBillingData.Purchasedate;
                ObjectMemberBilling.CurrentDateTime = ObjBill.ClsBillingData.CurrentDateTime;
                ObjectMemberBilling.ExternalReceiptno = ObjBill.ClsBillingData.ExternalReceiptno;
                ObjectMemberBilling.Memberid = ObjBill.ClsBillingData.Memberid;
                ObjectMemberBilling.Userid = ObjBill.ClsBillingData.Userid;
                ObjectMemberBilling.TenantPrefix = ObjBill.ClsBillingData.TenantPrefix;
                ObjectMemberBilling.posdecimal = ObjBill.ClsBillingData.posdecimal;
                ObjectMemberBilling.Balance = ObjBill.ClsBillingData.Balance;
                ObjectMemberBilling.hidcompulsoryfield = ObjBill.ClsBillingData.hidcompulsoryfield;
                ObjectMemberBilling.BillOwner = ObjBill.ClsBillingData.BillOwner;
                ObjectMemberBilling.productselected = ObjBill.ClsBillingData.productselected;
                ObjectMemberBilling.ReceiptAmtPaid = ObjBill.ClsBillingData.ReceiptAmtPaid;
                ObjectMemberBilling.BillingAmt = ObjBill.ClsBillingData.BillingAmt;
                ObjectMemberBilling.Additionalpaymentamt = ObjBill.ClsBillingData.Additionalpaymentamt;
                ObjectMemberBilling.membershiptotal = ObjBill.ClsBillingData.membershiptotal;
                ObjectMemberBilling.Emailid = ObjBill.ClsBillingData.Emailid;
                ObjectMemberBilling.Enquirydate = ObjBill.ClsBillingData.Enquirydate;
                ObjectMemberBilling.Memberpurchase_sessionownerrequired = ObjBill.ClsBillingData.Memberpurchase_sessionownerrequired;
                ObjectMemberBilling.Userdiscount = ObjBill.ClsBillingData.Userdiscount;
                ObjectMemberBilling.ReceiptComments = ObjBill.ClsBillingData.ReceiptComments;
                ObjectMemberBilling.Billingname = ObjBill.ClsBillingData.Billingname;
                ObjectMemberBilling.ExternalBillno = ObjBill.ClsBillingData.ExternalBillno;
                ObjectMemberBilling.BillingCycleDate = DateTime.MinValue;
                ObjectMemberBilling.EntMemberships = ObjBill.ClsMembershipData;
                ObjectMemberBilling.EntMembershipsOrg = ObjBill.ClsMembershipDataOrg;
                ObjectMemberBilling.EntAdditionalPayments = ObjBill.ClsAdditionalPaymentData;
                ObjectMemberBilling.EntPayment = ObjBill.ClsPaymentData;
                ObjectMemberBilling.EntFollowupData = ObjBill.ClsFollowupData;

                // ErrorObject, checked next, decides between commit and rollback.
                Res = ObjectMemberBilling.CreateMembershipReceipt();

                if (ObjectMemberBilling.ErrorObject.Count == 0)
                {
                    if (tran != null)
                    {
                        if (tran.Connection != null)
                        {
                            if (tran.Connection.State != ConnectionState.Closed)
                                tran.Commit();
                        }
                    }
                    
                    StrResult = "{\"success\":\"true\",\"message\":\"\",\"billno\":\"" + ObjectMemberBilling.Ins_BillingId.ToString() + "\",\"receiptid\":\"" + ObjectMemberBilling.Ins_ReceiptId.ToString() + "\"}";
                }
                else
                {
                    if (tran != null)
                    {
                        if (tran.Connection != null)
                        {
                            if (tran.Connection.State != ConnectionState.Closed)
                                tran.Rollback();
                        }
                    }
                    
                    // Messages are joined with commas after the rollback.
                    StrResult = "{\"success\":\"false\",\"message\":\"" + string.Join(",", ObjectMemberBilling.ErrorObject.ToArray()) + "\"}";
                }

            }
            catch (Exception e)
            {
                // This catch does not roll back; the transaction only reaches Dispose in finally.
                StrResult = "{\"success\":\"false\",\"message\":\"" + e.Message + "\"}";
            }
            finally
            {
                ObjectMemberBilling = null;
                ObjBill = null;
                if (tran != null)
                {
                    tran.Dispose();
                }
            }
            return StrResult;
        }
        /// <summary>
        /// Copies the adpy_description of each entry in _AllAdditionalPayment, in order, into a
        /// one-column table. The column name ends with a space, "adpy_description ", and readers
        /// must use it with that space. An empty array gives a table with the column and no rows; a
        /// null one throws and is rethrown.
        /// </summary>
        public static DataTable DtSaveAdditionalPayment(ClsMemberBilling objMemBilling)
        {
            DataTable dtAdditionalamount = new DataTable();
            try
            {
                dtAdditionalamount.Columns.Add("adpy_description ");
                for (int i = 0; i < objMemBilling._AllAdditionalPayment.Length; i++)
                {
                    DataRow dr = dtAdditionalamount.NewRow();
                    dr["adpy_description "] = objMemBilling._AllAdditionalPayment[i].adpy_description;
                    dtAdditionalamount.Rows.Add(dr);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return dtAdditionalamount;

        }
        public static DataTable FunGetStockByKeyFobID(string CurrentDate, int CenterID, string KeyfobID)
        {
            DataTable dt;
            MySqlParameter[] arrParams = 
            {
                new MySqlParameter("@GetDate",CurrentDate),
                new MySqlParameter("@bpap_tenantId",CenterID),
                new MySqlParameter("@KeyfobID",KeyfobID)
            };

            try
            {
                dt = AldeRix.VelneVik.purchase.FunGetStockByKeyFobID(arrParams);
            }
            catch (Exception e)
            {
                throw e;
            }
            return dt;
        }
    }
}
