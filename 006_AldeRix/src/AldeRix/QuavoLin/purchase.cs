/*
 * Turns a billing request into stored bills, receipts, contracts and offer groups, and places new
 * products into free date slots around a member's existing ones. The three SaveBill overloads copy
 * a BillingModel onto a ClsMemberBilling, check that the accounting period for the purchase date
 * is open, and create a POS bill, membership bill or contract. They then write revenue recognition
 * and accounting export rows, all on one MySQL transaction, and differ in who owns that
 * transaction and how failure is reported. Membershiptype and SetBillingGroupID supply the ids
 * stamped on each membership line before creation. The other methods forward lookups to
 * AldeRix.VelneVik.purchase or compute activation and expiry slots.
 */
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using AldeRix.VelneVik;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using Newtonsoft.Json;
using System.Diagnostics;
using PRITANIX;

namespace AldeRix.QuavoLin
{
    public partial class purchase
    {
        #region Members

        /// <summary>
        /// Passes every argument straight to the data layer, except that Now goes through
        /// Common.ToDateTime first, and returns its DataSet unchanged.
        /// </summary>
        public static DataSet GetMemberships(int IntPriTenantID, string IntPriProductTypeID, DataTable ObjPriElligibleCampDt, int IntPriMemberID, bool IsAgreement, DateTime Now, int IntPriAgreementGraceDays, string StrPriShowOnWebsite)
        {
            try
            {
                return AldeRix.VelneVik.purchase.GetMemberships(IntPriTenantID, IntPriProductTypeID, ObjPriElligibleCampDt, IntPriMemberID, IsAgreement, Common.ToDateTime(Now), IntPriAgreementGraceDays, StrPriShowOnWebsite);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Packs the two ids into the p_companyid and p_tenantid parameters that the data-layer
        /// method expects, and returns the DataSet it produces.
        /// </summary>
        public static DataSet GetTaxDetails(int companyid, int tenantid)
        {
            try
            {
                MySqlParameter[] para = new MySqlParameter[2];

                para[0] = new MySqlParameter("p_companyid", companyid);
                para[1] = new MySqlParameter("p_tenantid", tenantid);

                return AldeRix.VelneVik.purchase.GetTaxDetails(para);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Forwards only the tenant and product type to the data layer's offline membership lookup
        /// and returns its result as is.
        /// </summary>
        public static DataSet GetMemberships_Offline(int IntPriTenantID, string IntPriProductTypeID)
        {
            try
            {

                return AldeRix.VelneVik.purchase.GetMemberships_Offline(IntPriTenantID, IntPriProductTypeID);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the data layer's integer result for this center and contract group name
        /// unchanged.
        /// </summary>
        public static int CheckDuplicateContractGroupName(int CenterID, string ContractGroupName)
        {
            try
            {
                return AldeRix.VelneVik.purchase.CheckDuplicateContractGroupName(CenterID, ContractGroupName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion


        /// <summary>
        /// Looks up the tenant's active membership type named Individual and returns the MST_Id of
        /// the first matching row as a string, or an empty string when none matches. The first two
        /// SaveBill overloads turn an empty result into group type 0, while the workflow overload
        /// copies it as it is.
        /// </summary>
        public static string Membershiptype(int TenantID)
        {
            MySqlParameter[] prmMT = new MySqlParameter[4];
            string returnvalue = "";
            try
            {
                prmMT[0] = new MySqlParameter("@MST_Id", null);
                prmMT[1] = new MySqlParameter("@MST_Tenant_Id", TenantID);
                prmMT[2] = new MySqlParameter("@MST_Status", 1);
                prmMT[3] = new MySqlParameter("@MST_Name", "Individual");

                // The using block disposes the returned table once the id has been read from it.
                using (DataTable dtMT = MemberCommonDAL.GetAll_Gym_MembershipType(prmMT))
                {
                    if (dtMT.Rows.Count > 0)
                    {
                        // When several rows match, only the first row's MST_Id is used.
                        returnvalue = dtMT.Rows[0]["MST_Id"].ToString();
                    }
                }
                
            }
               
            
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                prmMT = null;
            }

            return returnvalue;
        }

        /// <summary>
        /// Reads a group id for the tenant through the caller's transaction, so the read runs in
        /// the same transaction that writes the bill. It returns the first column of the first row
        /// as text, or an empty string when no row comes back.
        /// </summary>
        public static string SetBillingGroupID(MySqlTransaction tran, int Tenantid)
        {
            DataTable dt = new DataTable();
            string Str_BillinggroupID = "";
            try
            {
                dt = MemberCommonDAL.Get_Group_UniqueGroupID(tran, Tenantid);
                if (dt.Rows.Count > 0)
                {
                    Str_BillinggroupID = dt.Rows[0][0].ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Str_BillinggroupID;

        }

        /// <summary>
        /// Creates a bill on a transaction that it opens itself and returns a JSON string with
        /// success, message, billno and receiptid. Failures come back in the same shape with
        /// success false, not as exceptions. Each step's elapsed time is appended to _logtime under
        /// one request guid, and LogTime writes the list out at the end of both the normal path and
        /// the exception path.
        /// </summary>
        public static string SaveBill(BillingModel ObjBill)
        {
            bool Ins_Bool = false;
            string message = string.Empty;
            ClsMemberBilling objMemBilling = new ClsMemberBilling();
            MySqlTransaction trans = null;
            string BillinggroupID;
            BillinggroupID = "";
            string membershiptype = "";

            DataTable dtpreciosesinvoice;

            // The stopwatch is restarted before each timed step, so each log entry holds only that
            // step's milliseconds.
            Stopwatch sw = Stopwatch.StartNew();

            try
            {
                objMemBilling._guid = Convert.ToString(Guid.NewGuid());

                objMemBilling._logtime = new List<LogTime>();

                objMemBilling._logtime.Add(new LogTime() { time = 0, functionname = "Start New Purchase", guid = objMemBilling._guid });

                sw = Stopwatch.StartNew();
                // The membership type lookup runs before any transaction exists and takes none.
                membershiptype = Membershiptype(ObjBill.ClsBillingData.Tenantid);
                sw.Stop();

                objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "Membershiptype", guid = objMemBilling._guid });


                // The transaction is stored on objMemBilling so that every create method below
                // writes through it.
                trans = DataProvider.GetTransaction();
                objMemBilling.tran = trans;

                sw = Stopwatch.StartNew();
                // POS sales are not grouped: they get group id 0 and skip SetBillingGroupID.
                // BillType is lowercased first, so POS in any letter case takes this branch, and a
                // null BillType throws into the catch, which reports a failure message.
                if (ObjBill.ClsBillingData.BillType.ToLower() == "pos")
                {
                    BillinggroupID = "0";
                }
                else
                {
                    // Non-POS bills get a group id read inside the new transaction.
                    BillinggroupID = SetBillingGroupID(trans, ObjBill.ClsBillingData.Tenantid);
                }

                sw.Stop();

                objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "SetBillingGroupID", guid = objMemBilling._guid });

                objMemBilling.CurrentDateTime = ObjBill.ClsBillingData.CurrentDateTime;

                objMemBilling.Tenantid = ObjBill.ClsBillingData.Tenantid;
                objMemBilling.Memberid = ObjBill.ClsBillingData.Memberid;
                objMemBilling.Userid = ObjBill.ClsBillingData.Userid;
                objMemBilling.hidcompulsoryfield = ObjBill.ClsBillingData.hidcompulsoryfield;
                objMemBilling.BillOwner = ObjBill.ClsBillingData.BillOwner;

                objMemBilling.productselected = ObjBill.ClsBillingData.productselected;

                // POS bills clear productselected, so no product selection is passed into
                // CreatePOSBill.
                if (ObjBill.ClsBillingData.BillType.ToLower() == "pos")
                {
                    objMemBilling.productselected = "";
                }

                objMemBilling.Balance = ObjBill.ClsBillingData.Balance;
                objMemBilling.ReceiptAmtPaid = ObjBill.ClsBillingData.ReceiptAmtPaid;
                objMemBilling.BillingAmt = ObjBill.ClsBillingData.BillingAmt;

                objMemBilling.Additionalpaymentamt = ObjBill.ClsBillingData.Additionalpaymentamt;

                objMemBilling.membershiptotal = ObjBill.ClsBillingData.membershiptotal;
                objMemBilling.Emailid = ObjBill.ClsBillingData.Emailid;
                objMemBilling.Enquirydate = ObjBill.ClsBillingData.Enquirydate;
                objMemBilling.Memberpurchase_sessionownerrequired = ObjBill.ClsBillingData.Memberpurchase_sessionownerrequired;
                objMemBilling.Userdiscount = ObjBill.ClsBillingData.Userdiscount;
                objMemBilling.ReceiptComments = ObjBill.ClsBillingData.ReceiptComments;
                objMemBilling.Billingname = ObjBill.ClsBillingData.Billingname;
                objMemBilling.Purchasedate = ObjBill.ClsBillingData.Purchasedate;
                objMemBilling.ExternalBillno = ObjBill.ClsBillingData.ExternalBillno; ;
                objMemBilling.ExternalReceiptno = ObjBill.ClsBillingData.ExternalReceiptno;
                objMemBilling.TenantPrefix = ObjBill.ClsBillingData.TenantPrefix;
                // BillingCycleDate starts at DateTime.MinValue and is replaced with the request's
                // value only on the contract path further down.
                objMemBilling.BillingCycleDate = DateTime.MinValue;

                objMemBilling.posdecimal = ObjBill.ClsBillingData.posdecimal;

                sw = Stopwatch.StartNew();

                objMemBilling.SetMemberEnquiryDate();
                sw.Stop();
                objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "SetMemberEnquiryDate", guid = objMemBilling._guid });

                objMemBilling.Groupid = BillinggroupID;
                objMemBilling.iscreditcarddeailscompulsory = ObjBill.iscreditcarddeailscompulsory;
                objMemBilling.isdebitcarddeailscompulsory = ObjBill.isdebitcarddeailscompulsory;
                objMemBilling.BillAtId = ObjBill.ClsBillingData.BillAtId;
                objMemBilling.BillForId = ObjBill.ClsBillingData.BillForId;
                objMemBilling.Companyid = ObjBill.Companyid;
                objMemBilling.EntGroupMembersForContract = ObjBill.ClsGroupMembersForContract;
                objMemBilling.ac_CardNo = ObjBill.ClsBillingData.ac_CardNo;
                objMemBilling.ac_authgroupid = ObjBill.ClsBillingData.ac_authgroupid;
                objMemBilling.PinNo = ObjBill.ClsBillingData.PinNo;
                objMemBilling.createdByName = ObjBill.ClsBillingData.createdByName;
                objMemBilling.BillType = ObjBill.ClsBillingData.BillType;

                // Every membership line is stamped with the bill's group id and with the tenant's
                // Individual membership type id before the array is handed to objMemBilling, using
                // 0 when no such type exists. For a POS bill the stamped group id is 0.
                foreach (ClsMembershipData objMembership in ObjBill.ClsMembershipData)
                {
                    objMembership.Mepi_GroupPaymentId = BillinggroupID;
                    objMembership.Mepi_GroupTypeId = string.IsNullOrEmpty(membershiptype) ? "0" : membershiptype;
                }

                objMemBilling.EntMemberships = ObjBill.ClsMembershipData;
                objMemBilling.EntMembershipsOrg = ObjBill.ClsMembershipDataOrg;
                // A missing additional-payment array becomes an empty array for
                // EntAdditionalPayments, while _AllAdditionalPayment keeps the raw value, which
                // can be null.
                objMemBilling.EntAdditionalPayments = ObjBill.ClsAdditionalPaymentData == null ? new ClsAdditionalPaymentData[0] : ObjBill.ClsAdditionalPaymentData;
                objMemBilling._AllAdditionalPayment = ObjBill.ClsAdditionalPaymentData;
                objMemBilling.EntAdditionalPaymentsOrg = ObjBill.ClsAdditionalPaymentDataOrg;
                objMemBilling.EntPayment = ObjBill.ClsPaymentData;
                objMemBilling.EntPaymentOrg = ObjBill.ClsPaymentDataOrg;
                objMemBilling.EntFollowupData = ObjBill.ClsFollowupData;
                objMemBilling.isagreementenabled = ObjBill.isagreementenabled;
                objMemBilling.EntMembershipActivationExpiryUpdate = ObjBill.ClsMembershipActivationExpiryUpdate;
                objMemBilling.iselasticsearchenable = ObjBill.iselasticsearchenable;
                objMemBilling.es_index = ObjBill.es_index;
                sw = Stopwatch.StartNew();

                // The tenant's posdecimal parameter, when a row for it exists, overrides the value
                // sent in the request; with no row the request's value stays.
                dtpreciosesinvoice = ClsMemberBilling.get_gymParameter("posdecimal", false, Convert.ToString(objMemBilling.Tenantid));
                if (dtpreciosesinvoice.Rows.Count > 0)
                {
                    objMemBilling.posdecimal = Convert.ToInt32(dtpreciosesinvoice.Rows[0]["prm_value"]);
                }

                sw.Stop();
                objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "get_gymParameter", guid = objMemBilling._guid });

                // Requests without contract data are ordinary bills. Requests with contract data
                // go to CreateContract instead, and this method runs no period check for them.
                if (ObjBill.ClsContractData == null)
                {

                    sw = Stopwatch.StartNew();
                    // The closing check uses the request's purchase date, not the server date, and
                    // runs inside the transaction. When the period is closed nothing is created
                    // and the returned message names the closed period.
                    if (!RevenueRecognition.IsRevenueClosed(Convert.ToDateTime(ObjBill.ClsBillingData.Purchasedate), 0, objMemBilling.Tenantid, trans))
                    {
                        sw.Stop();
                        objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:IsRevenueClosed", guid = objMemBilling._guid });

                        if (ObjBill.ClsBillingData.BillType.ToLower() == "pos")
                        {
                            sw = Stopwatch.StartNew();
                            // CreatePOSBill sets Ins_BillingId, and the recognition call below
                            // reads it, so the call must follow the bill creation.
                            Ins_Bool = objMemBilling.CreatePOSBill();
                            sw.Stop();

                            objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:CreatePOSBill", guid = objMemBilling._guid });

                            // POS bills get only product recognition, with no days-based
                            // membership recognition.
                            RevenueRecognition.Insert_PosRecognition_Product(objMemBilling.Ins_BillingId, trans, ObjBill.ClsBillingData.Userid);
                        }
                        else
                        {
                            sw = Stopwatch.StartNew();
                            // CreateMembershipBill fills Ins_BillingId and
                            // Ins_MemberProductInfoids. Membership bills then get days-based
                            // membership recognition and product recognition, in that order, both
                            // keyed by the new bill id.
                            Ins_Bool = objMemBilling.CreateMembershipBill();
                            sw.Stop();

                            objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:CreateMembershipBill", guid = objMemBilling._guid });

                            sw = Stopwatch.StartNew();
                            RevenueRecognition.Insert_MemberShipRecognition_DaysBasedProduct(objMemBilling.Ins_BillingId, 0, trans, ObjBill.ClsBillingData.Userid);
                            sw.Stop();

                            objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:Insert_MemberShipRecognition_DaysBasedProduct", guid = objMemBilling._guid });


                            sw = Stopwatch.StartNew();
                            RevenueRecognition.Insert_PosRecognition_Product(objMemBilling.Ins_BillingId, trans, ObjBill.ClsBillingData.Userid);
                            sw.Stop();
                            objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:Insert_PosRecognition_Product", guid = objMemBilling._guid });
                        }

                        sw = Stopwatch.StartNew();
                        // Gift-voucher recognition and the accounting export run for both bill
                        // types, after the recognition rows for the bill exist.
                        RevenueRecognition.UpdateDeleteGiftVoucherRecognition(objMemBilling.Ins_BillingId, trans);

                        sw.Stop();
                        objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:UpdateDeleteGiftVoucherRecognition", guid = objMemBilling._guid });

                        sw = Stopwatch.StartNew();

                        // The accounting export reads the new bill id and writes in the same
                        // transaction, so it is kept only if the bill is kept.
                        OracleFusionData.Insert_BillCreationInvoiceAndReceiptDetails(objMemBilling.Ins_BillingId, trans);

                        sw.Stop();
                        objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:Insert_BillCreationInvoiceAndReceiptDetails", guid = objMemBilling._guid });


                    }
                    else
                    {
                        sw.Stop();
                        objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:IsRevenueClosed", guid = objMemBilling._guid });

                        // Adding to ErrorObject is enough to send the request down the failure
                        // branch below.
                        objMemBilling.ErrorObject.Add("Accounting period closed for the selected invoice date.");
                    }
                }
                else
                {
                    // Contract sales take the billing cycle date from the request instead of
                    // DateTime.MinValue.
                    objMemBilling.BillingCycleDate = ObjBill.ClsBillingData.BillingCycleDate;
                    objMemBilling.EntContractData = ObjBill.ClsContractData;

                    // With more than one payment line, one shared guid is set so that the split
                    // receipts can be linked. A null ClsPaymentData throws here.
                    if (ObjBill.ClsPaymentData.Length > 1)
                    {
                        objMemBilling.linkedSplitPaymentsReceipt_Guid = Guid.NewGuid().ToString();
                    }

                    // A positive return from CreateContract sets Ins_Bool, but the result below is
                    // decided only by what CreateContract leaves in ErrorObject.
                    if (objMemBilling.CreateContract() > 0)
                    {
                        Ins_Bool = true;
                    }

                }

                // ErrorObject, not Ins_Bool, decides success. The nested null checks keep a
                // missing transaction or connection from throwing before the commit is reached.
                if (objMemBilling.ErrorObject.Count == 0)
                {
                    if (trans != null)
                    {
                        if (trans.Connection != null)
                        {
                            if (trans.Connection.State != ConnectionState.Closed)
                            {
                                // The search index is updated only after commit. A failure there
                                // is logged and does not change the success result. A contract
                                // sale's transaction is ended by CreateMembershipBill_Contract.
                                if (ObjBill.ClsContractData == null)
                                    trans.Commit();

                                try
                                {
                                    // Search indexing runs only when the request enables it. A
                                    // false return logs the output text and an exception logs its
                                    // message, both with code C, and neither one reaches the outer
                                    // catch.
                                    if (ObjBill.iselasticsearchenable)
                                    {
                                        string output = "";
                                        sw = Stopwatch.StartNew();
                                        if (!MemberCommonBLL.Elastic_MemberDataUpdate(ObjBill.es_index, objMemBilling.Memberid, ref output))
                                        {
                                            MemberCommonBLL.BLL_ElasticSearch_ErrorLog(objMemBilling.Memberid, output, "C");
                                            sw.Stop();
                                            objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:Elastic_MemberDataUpdate && BLL_ElasticSearch_ErrorLog", guid = objMemBilling._guid });
                                        }
                                        else
                                        {
                                            sw.Stop();
                                            objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:Elastic_MemberDataUpdate", guid = objMemBilling._guid });
                                        }
                                    }

                                }
                                catch (Exception ex)
                                {
                                    sw = Stopwatch.StartNew();
                                    MemberCommonBLL.BLL_ElasticSearch_ErrorLog(objMemBilling.Memberid, ex.Message, "C");
                                    sw.Stop();
                                    objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:EX:BLL_ElasticSearch_ErrorLog", guid = objMemBilling._guid });

                                }

                            }
                        }
                    }

                    // The success JSON is built by string concatenation from whatever
                    // Ins_BillingId and Ins_ReceiptId the create methods left, for contract sales
                    // as well.
                    message = "{\"success\":\"true\",\"message\":\"\",\"billno\":\"" + objMemBilling.Ins_BillingId.ToString() + "\",\"receiptid\":\"" + objMemBilling.Ins_ReceiptId.ToString() + "\"}";

                    if (ObjBill.ClsBillingData.BillType.ToLower() != "pos")
                    {
                        // Session-owner details for the new membership lines are fetched after the
                        // commit, on a fresh ClsMemberBilling that gets only
                        // IsSendSmsToSessionOwner copied over. If this throws, the outer catch
                        // replaces the success message with a failure message even though the bill
                        // is already committed.
                        string[] insMPIids = objMemBilling.Ins_MemberProductInfoids.Select(o => o.ToString()).ToArray();

                        sw = Stopwatch.StartNew();

                        ClsMemberBilling objSO = new ClsMemberBilling() { IsSendSmsToSessionOwner = objMemBilling.IsSendSmsToSessionOwner };
                        objSO.getSessionOwnerDetails(insMPIids, objMemBilling.Tenantid, Convert.ToString(objMemBilling.Userid));

                        sw.Stop();
                        objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:getSessionOwnerDetails", guid = objMemBilling._guid });

                    }
                    

                }
                else
                {
                    // Errors are joined with commas, and double quotes are escaped so that the
                    // text stays inside the JSON string.
                    message = "{\"success\":\"false\",\"message\":\"" + string.Join(",", objMemBilling.ErrorObject.ToArray()).Replace("\"", "\\\"") + "\"}";
                }

                // The collected timing entries are written once per request, on both the success
                // path and the error-result path.
                objMemBilling.LogTime(objMemBilling._logtime);

            }
            catch (Exception ex)
            {
                // Line breaks are removed from the exception text before it goes into the JSON
                // message.
                message = "{\"success\":\"false\",\"message\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}";
                objMemBilling.LogTime(objMemBilling._logtime);
            }
            finally
            {
                // Disposal ends the transaction on every path, so work that the Commit above did
                // not commit is not kept.
                if (trans != null)
                {
                    trans.Dispose();
                }
                objMemBilling = null;
                ObjBill = null;
            }

            return message;
        }

        /// <summary>
        /// Creates a bill on a transaction owned by the caller. It never commits, rolls back or
        /// disposes tran, so several bills, such as the bills of one offer, can share one
        /// transaction. Unlike the first overload it throws on any error, with line breaks
        /// stripped, and returns JSON only on success. SkipRevenue set to true leaves out the
        /// days-based and product recognition of membership bills, while POS bills still get
        /// product recognition.
        /// </summary>
        public static string SaveBill(BillingModel ObjBill, MySqlTransaction tran, Boolean SkipRevenue = false)
        {
            bool Ins_Bool = false;
            string message = string.Empty;
            ClsMemberBilling objMemBilling;
            string BillinggroupID;
            string membershiptype = "";
            string GroupMembershipID = "0";
            DataTable dtpreciosesinvoice;

            Stopwatch sw = Stopwatch.StartNew();

            try
            {
                membershiptype = Membershiptype(ObjBill.ClsBillingData.Tenantid);

                if (ObjBill.ClsBillingData.BillType.ToLower() == "pos")
                {
                    BillinggroupID = "0";
                }
                else
                {
                    BillinggroupID = SetBillingGroupID(tran, ObjBill.ClsBillingData.Tenantid);
                }

                objMemBilling = new ClsMemberBilling();
                objMemBilling.tran = tran;
                objMemBilling._guid = Convert.ToString(Guid.NewGuid());

                objMemBilling._logtime = new List<LogTime>();

                objMemBilling._logtime.Add(new LogTime() { time = 0, functionname = "Start New Purchase", guid = objMemBilling._guid });

                // An offerbilltype above zero marks the bill as part of an offer, which is linked
                // into an offer group after the bill is created.
                objMemBilling.offerbilltype = ObjBill.offerbilltype;

                BillinggroupID = SetBillingGroupID(tran, ObjBill.ClsBillingData.Tenantid);
                objMemBilling.CurrentDateTime = ObjBill.ClsBillingData.CurrentDateTime;
                objMemBilling.Tenantid = ObjBill.ClsBillingData.Tenantid;
                objMemBilling.Memberid = ObjBill.ClsBillingData.Memberid;
                objMemBilling.Userid = ObjBill.ClsBillingData.Userid;
                objMemBilling.hidcompulsoryfield = ObjBill.ClsBillingData.hidcompulsoryfield;
                objMemBilling.BillOwner = ObjBill.ClsBillingData.BillOwner;

                objMemBilling.productselected = ObjBill.ClsBillingData.productselected;

                if (ObjBill.ClsBillingData.BillType.ToLower() == "pos")
                {
                    objMemBilling.productselected = "";
                }

                objMemBilling.Balance = ObjBill.ClsBillingData.Balance;
                objMemBilling.ReceiptAmtPaid = ObjBill.ClsBillingData.ReceiptAmtPaid;
                objMemBilling.BillingAmt = ObjBill.ClsBillingData.BillingAmt;

                objMemBilling.Additionalpaymentamt = ObjBill.ClsBillingData.Additionalpaymentamt;

                objMemBilling.membershiptotal = ObjBill.ClsBillingData.membershiptotal;
                objMemBilling.Emailid = ObjBill.ClsBillingData.Emailid;
                objMemBilling.Enquirydate = ObjBill.ClsBillingData.Enquirydate;
                objMemBilling.Memberpurchase_sessionownerrequired = ObjBill.ClsBillingData.Memberpurchase_sessionownerrequired;
                objMemBilling.Userdiscount = ObjBill.ClsBillingData.Userdiscount;
                objMemBilling.ReceiptComments = ObjBill.ClsBillingData.ReceiptComments;
                objMemBilling.Billingname = ObjBill.ClsBillingData.Billingname;
                objMemBilling.Purchasedate = ObjBill.ClsBillingData.Purchasedate;
                objMemBilling.ExternalBillno = ObjBill.ClsBillingData.ExternalBillno;
                objMemBilling.ExternalReceiptno = ObjBill.ClsBillingData.ExternalReceiptno;
                objMemBilling.TenantPrefix = ObjBill.ClsBillingData.TenantPrefix;
                objMemBilling.BillingCycleDate = DateTime.MinValue;

                objMemBilling.posdecimal = ObjBill.ClsBillingData.posdecimal;

                objMemBilling.SetMemberEnquiryDate();

                objMemBilling.Groupid = BillinggroupID;
                objMemBilling.iscreditcarddeailscompulsory = ObjBill.iscreditcarddeailscompulsory;
                objMemBilling.isdebitcarddeailscompulsory = ObjBill.isdebitcarddeailscompulsory;
                objMemBilling.BillAtId = ObjBill.ClsBillingData.BillAtId;
                objMemBilling.BillForId = ObjBill.ClsBillingData.BillForId;
                objMemBilling.Companyid = ObjBill.Companyid;
                objMemBilling.EntGroupMembersForContract = ObjBill.ClsGroupMembersForContract;
                objMemBilling.ac_CardNo = ObjBill.ClsBillingData.ac_CardNo;
                objMemBilling.createdByName = ObjBill.ClsBillingData.createdByName;
                objMemBilling.BillType = ObjBill.ClsBillingData.BillType;

                foreach (ClsMembershipData objMembership in ObjBill.ClsMembershipData)
                {
                    objMembership.Mepi_GroupPaymentId = BillinggroupID;
                    objMembership.Mepi_GroupTypeId = string.IsNullOrEmpty(membershiptype) ? "0" : membershiptype;
                }

                objMemBilling.EntMemberships = ObjBill.ClsMembershipData;
                objMemBilling.EntMembershipsOrg = ObjBill.ClsMembershipDataOrg;
                // Unlike the first overload, a null additional-payment array is passed on as null
                // here.
                objMemBilling.EntAdditionalPayments = ObjBill.ClsAdditionalPaymentData;
                objMemBilling._AllAdditionalPayment = ObjBill.ClsAdditionalPaymentData;
                objMemBilling.EntAdditionalPaymentsOrg = ObjBill.ClsAdditionalPaymentDataOrg;
                objMemBilling.EntPayment = ObjBill.ClsPaymentData;
                objMemBilling.EntPaymentOrg = ObjBill.ClsPaymentDataOrg;
                objMemBilling.EntFollowupData = ObjBill.ClsFollowupData;
                objMemBilling.isagreementenabled = ObjBill.isagreementenabled;
                // isFamilyOrCorpMembership is set only by this overload, and BILL_STATUS only by
                // this overload and the workflow overload.
                objMemBilling.isFamilyOrCorpMembership = ObjBill.isFamilyOrCorpMembership;
                objMemBilling.EntMembershipActivationExpiryUpdate = ObjBill.ClsMembershipActivationExpiryUpdate;
                objMemBilling.iselasticsearchenable = ObjBill.iselasticsearchenable;
                objMemBilling.es_index = ObjBill.es_index;
                objMemBilling.BILL_STATUS = ObjBill.BILL_STATUS;

                dtpreciosesinvoice = ClsMemberBilling.get_gymParameter("posdecimal", false, Convert.ToString(objMemBilling.Tenantid));
                if (dtpreciosesinvoice.Rows.Count > 0)
                {
                    objMemBilling.posdecimal = Convert.ToInt32(dtpreciosesinvoice.Rows[0]["prm_value"]);
                }

                if (ObjBill.ClsContractData == null)
                {

                    // The period check runs on the caller's transaction, so it sees any bills that
                    // the caller has already written in it.
                    if (!RevenueRecognition.IsRevenueClosed(Convert.ToDateTime(ObjBill.ClsBillingData.Purchasedate), 0, objMemBilling.Tenantid, tran))
                    {
                        if (ObjBill.ClsBillingData.BillType.ToLower() == "pos")
                        {
                            // CreatePOSBill fills Ins_BillingId and Ins_ReceiptId before the offer
                            // group is created or linked, because both ids are stored on the group
                            // record.
                            Ins_Bool = objMemBilling.CreatePOSBill();

                            // The first bill of an offer, with offercurrentbillcount 0, creates
                            // the group and keeps its id for the response. Each later bill links
                            // to the id that the caller puts in ClsBillingData.groupMembershipID,
                            // so later bills need the GroupMembershipID returned by the first
                            // bill's response.
                            if (ObjBill.offerbilltype > 0)
                            {
                                if (ObjBill.offercurrentbillcount == 0)
                                {
                                    GroupMembershipID = saveOfferGroup(ObjBill, objMemBilling.Ins_ReceiptId, objMemBilling.Ins_BillingId, tran);
                                }
                                else
                                {
                                    saveOfferGroupLinking(ObjBill, ObjBill.ClsBillingData.groupMembershipID, objMemBilling.Ins_ReceiptId, objMemBilling.Ins_BillingId, tran);
                                }
                            }



                            // POS bills get product recognition even when SkipRevenue is true.
                            RevenueRecognition.Insert_PosRecognition_Product(objMemBilling.Ins_BillingId, tran, ObjBill.ClsBillingData.Userid);
                        }
                        else
                        {
                            sw = Stopwatch.StartNew();
                            Ins_Bool = objMemBilling.CreateMembershipBill();
                            sw.Stop();

                            objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:CreateMembershipBill", guid = objMemBilling._guid });


                            // Membership bills join the offer group in the same way as POS bills,
                            // after the bill exists so that its bill and receipt ids can be
                            // stored.
                            if (ObjBill.offerbilltype > 0)
                            {
                                if (ObjBill.offercurrentbillcount == 0)
                                {
                                    GroupMembershipID = saveOfferGroup(ObjBill, objMemBilling.Ins_ReceiptId, objMemBilling.Ins_BillingId, tran);
                                }
                                else
                                {
                                    saveOfferGroupLinking(ObjBill, ObjBill.ClsBillingData.groupMembershipID, objMemBilling.Ins_ReceiptId, objMemBilling.Ins_BillingId, tran);
                                }
                            }

                            // Only these two recognition calls depend on SkipRevenue; the
                            // gift-voucher recognition and accounting export below still run.
                            if (!SkipRevenue)
                            {
                                sw = Stopwatch.StartNew();
                                RevenueRecognition.Insert_MemberShipRecognition_DaysBasedProduct(objMemBilling.Ins_BillingId, 0, tran, ObjBill.ClsBillingData.Userid);
                                sw.Stop();

                                objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:Insert_MemberShipRecognition_DaysBasedProduct", guid = objMemBilling._guid });

                                sw = Stopwatch.StartNew();


                                RevenueRecognition.Insert_PosRecognition_Product(objMemBilling.Ins_BillingId, tran, ObjBill.ClsBillingData.Userid);
                                sw.Stop();
                                objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:Insert_PosRecognition_Product", guid = objMemBilling._guid });
                            }
                        }

                        sw = Stopwatch.StartNew();
                        // Gift-voucher recognition runs for every bill that passed the period
                        // check, whatever SkipRevenue says.
                        RevenueRecognition.UpdateDeleteGiftVoucherRecognition(objMemBilling.Ins_BillingId, tran);
                        sw.Stop();

                        objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:UpdateDeleteGiftVoucherRecognition", guid = objMemBilling._guid });

                        if (ObjBill.offerbilltype > 0)
                        {
                            // For offer bills the accounting export is written once, on the bill
                            // whose zero-based count equals offerbillcount minus 1, so with 3 bills
                            // only the third writes it.
                            if (ObjBill.offerbillcount - 1 == ObjBill.offercurrentbillcount)
                            {
                                sw = Stopwatch.StartNew();

                                OracleFusionData.Insert_BillCreationInvoiceAndReceiptDetailsForCorporate(objMemBilling.Ins_BillingId, tran);

                                sw.Stop();
                                objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:Insert_BillCreationInvoiceAndReceiptDetails", guid = objMemBilling._guid });
                            }
                        }
                        else
                        {
                            sw = Stopwatch.StartNew();

                            // Bills outside an offer each write their own accounting export.
                            OracleFusionData.Insert_BillCreationInvoiceAndReceiptDetails(objMemBilling.Ins_BillingId, tran);

                            sw.Stop();
                            objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:Insert_BillCreationInvoiceAndReceiptDetails", guid = objMemBilling._guid });
                        }


                    }
                    else
                    {
                        // The closed-period error becomes the exception thrown further down.
                        objMemBilling.ErrorObject.Add("Accounting period closed for the selected invoice date.");
                    }
                }
                else
                {
                    objMemBilling.BillingCycleDate = ObjBill.ClsBillingData.BillingCycleDate;
                    objMemBilling.EntContractData = ObjBill.ClsContractData;

                    if (ObjBill.ClsPaymentData.Length > 1)
                    {
                        objMemBilling.linkedSplitPaymentsReceipt_Guid = Guid.NewGuid().ToString();
                    }

                    if (objMemBilling.CreateContract() > 0)
                    {
                        Ins_Bool = true;
                    }

                }

                if (objMemBilling.ErrorObject.Count == 0)
                {
                    // Non-POS responses are serialized from BillingresPonse and include the new
                    // member product info ids. POS responses are built by hand with
                    // GroupMembershipID written without quotes.
                    if (ObjBill.ClsBillingData.BillType.ToLower() != "pos")
                    {
                        string[] insMPIids = objMemBilling.Ins_MemberProductInfoids.Select(o => o.ToString()).ToArray();
                        BillingresPonse billingresPonse = new BillingresPonse() { success = true, message = "", billno = objMemBilling.Ins_BillingId.ToString(), reciptid = objMemBilling.Ins_ReceiptId.ToString(),GroupMembershipID = GroupMembershipID, Insmembershipids = insMPIids };
                        message = JsonConvert.SerializeObject(billingresPonse);
                        // Session-owner details are fetched on objMemBilling itself, not on a
                        // fresh object, and before the caller has committed.
                        objMemBilling.getSessionOwnerDetails(insMPIids, objMemBilling.Tenantid, Convert.ToString(objMemBilling.Userid));
                    }
                    else
                    {
                        message = "{\"success\":\"true\",\"message\":\"\",\"billno\":\"" + objMemBilling.Ins_BillingId.ToString() + "\",\"receiptid\":\"" + objMemBilling.Ins_ReceiptId.ToString() + "\",\"GroupMembershipID\":"+ GroupMembershipID + ",\"Insmembershipids\":''}";
                    }
                }
                else
                {
                    // All errors become one exception, with commas between the messages and quotes
                    // escaped. The catch below throws it again with line breaks removed, so
                    // callers get a plain Exception whose message holds only the text.
                    throw new Exception(string.Join(",", objMemBilling.ErrorObject.ToArray()).Replace("\"", "\\\""));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message.Replace("\r", "").Replace("\n", ""));
            }

            return message;
        }

        /// <summary>
        /// Creates the offer's group record with this bill as its master, through
        /// proc_FamilyOrCorpMembership_Insert on the caller's transaction, and returns the new
        /// group id as text. The group is Fixed, allows 1 to offerbillcount members, starts on the
        /// server's current date and runs to DateTime.MaxValue. Entry and start dates come from
        /// DateTime.Now, not from the request's CurrentDateTime.
        /// </summary>
        private static string saveOfferGroup(BillingModel ObjBill, int receiptno, int billno, MySqlTransaction tran)
        {

            int groupMembershipId = 0;
            try
            {
                MySqlParameter[] _param = new MySqlParameter[21];
                _param[0] = new MySqlParameter("p_GroupMembershipID", MySqlDbType.Decimal);

                _param[1] = new MySqlParameter("p_GroupName", ObjBill.ClsBillingData.offername);
                _param[2] = new MySqlParameter("p_CenterID", ObjBill.ClsBillingData.Tenantid);
                _param[3] = new MySqlParameter("p_EntryBy", ObjBill.ClsBillingData.Userid);
                _param[4] = new MySqlParameter("p_EntryDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                _param[5] = new MySqlParameter("p_ReceipyID", receiptno);
                _param[6] = new MySqlParameter("p_BIllNo", billno);
                _param[7] = new MySqlParameter("p_BillStatus", "billed");
                _param[8] = new MySqlParameter("p_MemberID", ObjBill.ClsBillingData.Memberid);
                _param[9] = new MySqlParameter("p_CampaignID", "0");
                _param[10] = new MySqlParameter("p_LinkMembers", "y");
                _param[11] = new MySqlParameter("p_ReturnValue", "0");
                _param[12] = new MySqlParameter("p_IsMaster", 1);
                _param[13] = new MySqlParameter("p_GroupMemberShipType", "Fixed");
                _param[14] = new MySqlParameter("p_MinMember", 1);
                _param[15] = new MySqlParameter("p_MaxMember", ObjBill.offerbillcount);
                _param[16] = new MySqlParameter("p_GroupStartDate", DateTime.Now.ToString("yyyy-MM-dd"));
                _param[17] = new MySqlParameter("p_GroupEndDate", DateTime.MaxValue);
                _param[18] = new MySqlParameter("p_CompanyID", ObjBill.Companyid);
                _param[19] = new MySqlParameter("p_offerid", ObjBill.ClsBillingData.offerid);
                _param[20] = new MySqlParameter("p_offername", ObjBill.ClsBillingData.offername);

            object insGrop = SqlHelper.ExecuteScalar(tran, CommandType.StoredProcedure, "proc_FamilyOrCorpMembership_Insert", _param);

                // Convert.ToInt32 turns a null scalar into 0, so the returned id is "0" when the
                // procedure yields nothing, while a DBNull result would throw.
                groupMembershipId = Convert.ToInt32(insGrop);

            }
            catch (Exception hr)
            {
                throw hr;
            }

            return Convert.ToString(groupMembershipId);
        }

        /// <summary>
        /// Adds this bill to an existing offer group as a non-master entry, with p_IsMaster "0",
        /// and stores its receipt and bill numbers with status billed. It runs
        /// proc_UpdateGroupMembership_Details on the caller's transaction, returns nothing and lets
        /// any failure propagate to SaveBill.
        /// </summary>
        private static void saveOfferGroupLinking(BillingModel ObjBill, int GroupMembershipID, int receiptno, int billno, MySqlTransaction tran)
        {
            try
            {
                MySqlParameter[] _param = new MySqlParameter[9];
                _param[0] = new MySqlParameter("p_CenterID", ObjBill.ClsBillingData.Tenantid);
                _param[1] = new MySqlParameter("p_MemberID", ObjBill.ClsBillingData.Memberid);
                _param[2] = new MySqlParameter("p_GroupMembershipID",GroupMembershipID);
                _param[3] = new MySqlParameter("p_EntryBy", ObjBill.ClsBillingData.Userid);
                _param[4] = new MySqlParameter("p_EntryDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                _param[5] = new MySqlParameter("p_ReceipyID", receiptno);
                _param[6] = new MySqlParameter("p_BIllNo", billno);
                _param[7] = new MySqlParameter("p_BillStatus", "billed");
                _param[8] = new MySqlParameter("p_IsMaster", "0");
             
                SqlHelper.ExecuteNonQuery(tran, CommandType.StoredProcedure, "proc_UpdateGroupMembership_Details", _param);

            }
            catch (Exception hr)
            {
                throw hr;
            }
          
        }
        /// <summary>
        /// Handles one workflow step for a purchase on a transaction it opens itself. When
        /// finalapproval is false it only records the approval through FunApproveWorkflowRequest
        /// and commits. When it is true it builds the bill as the first overload does, then links
        /// the new bill id to the workflow request in the same transaction before committing, so
        /// the bill and the request update are kept together or not at all. Results come back as
        /// JSON, and exceptions become a failure message.
        /// </summary>
        public static string SaveBill(bool IsWorkflowApproval, long IntPriID, short IntPriStatus, string StrPriReason, DateTime DatApprovalDate, int IntPriTenantID, bool finalapproval, int RequestID, int MemberID, BillingModel ObjBill)
        {
            bool Ins_Bool = false;
            string message = string.Empty;
            ClsMemberBilling objMemBilling;
            MySqlTransaction trans = null;
            string BillinggroupID;
            BillinggroupID = "";
            string membershiptype = "";
            Stopwatch sw = Stopwatch.StartNew();

            try
            {
                // The membership type is looked up by IntPriTenantID, while the group id and the
                // bill use the tenant given in ObjBill.
                membershiptype = Membershiptype(IntPriTenantID);

                trans = DataProvider.GetTransaction();

                if (finalapproval)
                {
                    if (ObjBill.ClsBillingData.BillType.ToLower() == "pos")
                    {
                        BillinggroupID = "0";
                    }
                    else
                    {
                        BillinggroupID = SetBillingGroupID(trans, ObjBill.ClsBillingData.Tenantid);
                    }
                    // The billing object is built only for a final approval; earlier steps never
                    // touch it.
                    objMemBilling = new ClsMemberBilling();
                    objMemBilling.tran = trans;
                    objMemBilling._guid = Convert.ToString(Guid.NewGuid());

                    objMemBilling._logtime = new List<LogTime>();

                    objMemBilling._logtime.Add(new LogTime() { time = 0, functionname = "Start New Purchase", guid = objMemBilling._guid });

                    objMemBilling.CurrentDateTime = ObjBill.ClsBillingData.CurrentDateTime;

                    objMemBilling.Tenantid = ObjBill.ClsBillingData.Tenantid;
                    objMemBilling.Memberid = ObjBill.ClsBillingData.Memberid;
                    objMemBilling.Userid = ObjBill.ClsBillingData.Userid;
                    objMemBilling.hidcompulsoryfield = ObjBill.ClsBillingData.hidcompulsoryfield;
                    objMemBilling.BillOwner = ObjBill.ClsBillingData.BillOwner;

                    objMemBilling.productselected = ObjBill.ClsBillingData.productselected;

                    if (ObjBill.ClsBillingData.BillType.ToLower() == "pos")
                    {
                        objMemBilling.productselected = "";
                    }

                    objMemBilling.Balance = ObjBill.ClsBillingData.Balance;
                    objMemBilling.ReceiptAmtPaid = ObjBill.ClsBillingData.ReceiptAmtPaid;
                    objMemBilling.BillingAmt = ObjBill.ClsBillingData.BillingAmt;

                    objMemBilling.Additionalpaymentamt = ObjBill.ClsBillingData.Additionalpaymentamt;

                    objMemBilling.membershiptotal = ObjBill.ClsBillingData.membershiptotal;
                    objMemBilling.Emailid = ObjBill.ClsBillingData.Emailid;
                    objMemBilling.Enquirydate = ObjBill.ClsBillingData.Enquirydate;
                    objMemBilling.Memberpurchase_sessionownerrequired = ObjBill.ClsBillingData.Memberpurchase_sessionownerrequired;
                    objMemBilling.Userdiscount = ObjBill.ClsBillingData.Userdiscount;
                    objMemBilling.ReceiptComments = ObjBill.ClsBillingData.ReceiptComments;
                    objMemBilling.Billingname = ObjBill.ClsBillingData.Billingname;
                    objMemBilling.Purchasedate = ObjBill.ClsBillingData.Purchasedate;
                    objMemBilling.ExternalBillno = ObjBill.ClsBillingData.ExternalBillno;
                    objMemBilling.ExternalReceiptno = ObjBill.ClsBillingData.ExternalReceiptno;
                    objMemBilling.TenantPrefix = ObjBill.ClsBillingData.TenantPrefix;

                    objMemBilling.posdecimal = ObjBill.ClsBillingData.posdecimal;

                    objMemBilling.BillingCycleDate = DateTime.MinValue;

                    objMemBilling.iscreditcarddeailscompulsory = ObjBill.iscreditcarddeailscompulsory;
                    objMemBilling.isdebitcarddeailscompulsory = ObjBill.isdebitcarddeailscompulsory;

                    objMemBilling.BillType = ObjBill.ClsBillingData.BillType;

                    objMemBilling.Companyid = ObjBill.Companyid;

                    objMemBilling.SetMemberEnquiryDate();
                    objMemBilling.Groupid = BillinggroupID;

                    objMemBilling.ac_CardNo = ObjBill.ClsBillingData.ac_CardNo;
                    objMemBilling.createdByName = ObjBill.ClsBillingData.createdByName;
                    foreach (ClsMembershipData objMembership in ObjBill.ClsMembershipData)
                    {
                        objMembership.Mepi_GroupPaymentId = BillinggroupID;
                        // An empty membershiptype is copied as it is here, without the 0 used by
                        // the other overloads.
                        objMembership.Mepi_GroupTypeId = membershiptype;
                    }
                    objMemBilling.EntMemberships = ObjBill.ClsMembershipData;
                    objMemBilling.EntMembershipsOrg = ObjBill.ClsMembershipDataOrg;
                    objMemBilling.EntAdditionalPayments = ObjBill.ClsAdditionalPaymentData;
                    objMemBilling.EntAdditionalPaymentsOrg = ObjBill.ClsAdditionalPaymentDataOrg;
                    objMemBilling.EntPayment = ObjBill.ClsPaymentData;
                    objMemBilling.EntPaymentOrg = ObjBill.ClsPaymentDataOrg;
                    objMemBilling.EntFollowupData = ObjBill.ClsFollowupData;
                    objMemBilling.BillAtId = ObjBill.ClsBillingData.BillAtId;
                    objMemBilling.BillForId = ObjBill.ClsBillingData.BillForId;

                    objMemBilling.isagreementenabled = ObjBill.isagreementenabled;
                    // POS bills in this overload never receive the activation and expiry update
                    // data.
                    if (ObjBill.ClsBillingData.BillType.ToLower() != "pos")
                    {
                        objMemBilling.EntMembershipActivationExpiryUpdate = ObjBill.ClsMembershipActivationExpiryUpdate;
                    }
                    objMemBilling.iselasticsearchenable = ObjBill.iselasticsearchenable;
                    objMemBilling.es_index = ObjBill.es_index;
                    objMemBilling.BILL_STATUS = ObjBill.BILL_STATUS;
                    // SetGlobalParameters is called only in this overload, and this path does not
                    // read the posdecimal tenant parameter itself.
                    objMemBilling.SetGlobalParameters();

                    // Empty external bill and receipt numbers are replaced with fresh guids, so
                    // both hold a value from this point on.
                    if (string.IsNullOrEmpty(objMemBilling.ExternalBillno))
                    {
                        objMemBilling.ExternalBillno = Guid.NewGuid().ToString();
                    }

                    if (string.IsNullOrEmpty(objMemBilling.ExternalReceiptno))
                    {
                        objMemBilling.ExternalReceiptno = Guid.NewGuid().ToString();
                    }

                    if (ObjBill.ClsContractData == null)
                    {
                        // A non-contract bill is created here only for IsWorkflowApproval
                        // requests.
                        if (IsWorkflowApproval)
                        {
                            if (!RevenueRecognition.IsRevenueClosed(Convert.ToDateTime(ObjBill.ClsBillingData.Purchasedate), 0, objMemBilling.Tenantid, trans))
                            {
                                if (ObjBill.ClsBillingData.BillType.ToLower() == "pos")
                                {
                                    Ins_Bool = objMemBilling.CreatePOSBill();
                                    RevenueRecognition.Insert_PosRecognition_Product(objMemBilling.Ins_BillingId, trans, ObjBill.ClsBillingData.Userid);
                                }
                                else
                                {
                                    sw = Stopwatch.StartNew();
                                    Ins_Bool = objMemBilling.CreateMembershipBill();
                                    sw.Stop();

                                    objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:CreateMembershipBill", guid = objMemBilling._guid });

                                    sw = Stopwatch.StartNew();
                                    RevenueRecognition.Insert_MemberShipRecognition_DaysBasedProduct(objMemBilling.Ins_BillingId, 0, trans, ObjBill.ClsBillingData.Userid);
                                    sw.Stop();

                                    objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:Insert_MemberShipRecognition_DaysBasedProduct", guid = objMemBilling._guid });

                                    sw = Stopwatch.StartNew();
                                    RevenueRecognition.Insert_PosRecognition_Product(objMemBilling.Ins_BillingId, trans, ObjBill.ClsBillingData.Userid);
                                    sw.Stop();
                                    objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:Insert_PosRecognition_Product", guid = objMemBilling._guid });
                                }

                                sw = Stopwatch.StartNew();
                                RevenueRecognition.UpdateDeleteGiftVoucherRecognition(objMemBilling.Ins_BillingId, trans);
                                sw.Stop();

                                objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:UpdateDeleteGiftVoucherRecognition", guid = objMemBilling._guid });


                                sw = Stopwatch.StartNew();

                                OracleFusionData.Insert_BillCreationInvoiceAndReceiptDetails(objMemBilling.Ins_BillingId, trans);

                                sw.Stop();
                                objMemBilling._logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:Insert_BillCreationInvoiceAndReceiptDetails", guid = objMemBilling._guid });


                            }
                            else
                            {
                                objMemBilling.ErrorObject.Add("Accounting period closed for the selected invoice date.");
                            }
                        }
                    }
                    else
                    {
                        objMemBilling.BillingCycleDate = ObjBill.ClsBillingData.BillingCycleDate;
                        objMemBilling.EntContractData = ObjBill.ClsContractData;

                        // Contract approvals create the contract whether or not IsWorkflowApproval
                        // is set.
                        if (objMemBilling.CreateContract() > 0)
                        {
                            Ins_Bool = true;
                        }
                    }
                    if (objMemBilling.ErrorObject.Count == 0)
                    {
                        // The workflow request is updated with the new bill id, the member and the
                        // approval date inside the same transaction, before the commit.
                        WorkflowBLL.FunUpdateWorkflowRequest(trans, Convert.ToInt64(RequestID), objMemBilling.Ins_BillingId, MemberID, DatApprovalDate);

                        if (trans != null)
                        {
                            if (trans.Connection != null)
                            {
                                // If the connection is already closed, nothing is committed and
                                // message stays empty.
                                if (trans.Connection.State != ConnectionState.Closed)
                                {
                                    trans.Commit();
                                    message = "{\"success\":\"true\",\"message\":\"\",\"billno\":\"" + objMemBilling.Ins_BillingId.ToString() + "\",\"receiptid\":\"" + objMemBilling.Ins_ReceiptId.ToString() + "\"}";

                                    if (ObjBill.ClsBillingData.BillType.ToLower() != "pos")
                                    {
                                        string[] insMPIids = objMemBilling.Ins_MemberProductInfoids.Select(o => o.ToString()).ToArray();

                                        ClsMemberBilling objSO = new ClsMemberBilling() { IsSendSmsToSessionOwner = objMemBilling.IsSendSmsToSessionOwner };
                                        objSO.getSessionOwnerDetails(insMPIids, objMemBilling.Tenantid, Convert.ToString(objMemBilling.Userid));
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        message = "{\"success\":\"false\",\"message\":\"" + string.Join(",", objMemBilling.ErrorObject.ToArray()) + "\"}";
                    }
                }
                else
                {
                    // A non-final step records only the approval status and reason; no bill is
                    // touched.
                    WorkflowBLL.FunApproveWorkflowRequest(trans, IntPriID, IntPriStatus, StrPriReason, DatApprovalDate);
                    if (trans != null)
                    {
                        if (trans.Connection != null)
                        {
                            if (trans.Connection.State != ConnectionState.Closed)
                            {
                                trans.Commit();
                            }
                        }
                    }
                    message = "{\"success\":\"true\",\"message\":\"Request approved successfully.\"}";
                }

            }
            catch (Exception ex)
            {
                message = "{\"success\":\"false\",\"message\":\"" + ex.Message + "\"}";
            }

            finally
            {
                objMemBilling = null;
                ObjBill = null;

                // Disposal ends the transaction on every path, so a bill or workflow change that
                // was not committed is not kept.
                if (trans != null)
                {
                    if (trans != null)
                    {
                        trans.Dispose();

                    }
                }
            }

            return message;
        }

        /// <summary>
        /// Runs the slot search for dt starting at startdate, with 30-Dec-3000 as the upper bound
        /// and no member product info id. It then rewrites row ictr: the row's new dates become dd
        /// MMM yyyy text and are copied into startdate and enddate. Only that row is changed, and
        /// the whole table is returned.
        /// </summary>
        private static DataTable GetSlots(int ProductID, int ValidDays, int TenantID, string ProductType, int Memberid, int occurances, string startdate, DataTable dt, int ictr)
        {

            DataTable productDt;
            try
            {
                productDt = FunGetSlotForOverlappingProduct_MUltipleProductType(dt, Memberid, TenantID, ProductType, startdate, "30-Dec-3000", null);

                if (productDt.Rows.Count > 0)
                {
                    // Row ictr must already hold both new dates, because Convert.ToDateTime throws
                    // on DBNull.
                    productDt.Rows[ictr]["NewActivationDate"] = Convert.ToDateTime(productDt.Rows[ictr]["NewActivationDate"]).ToString("dd MMM yyyy");
                    productDt.Rows[ictr]["NewExpiryDate"] = Convert.ToDateTime(productDt.Rows[ictr]["NewExpiryDate"]).ToString("dd MMM yyyy");
                    productDt.Rows[ictr]["startdate"] = productDt.Rows[ictr]["NewActivationDate"];
                    productDt.Rows[ictr]["enddate"] = productDt.Rows[ictr]["NewExpiryDate"];

                    if (occurances > 0)
                    {
                        // With occurances above zero, enddate becomes the activation date plus
                        // ValidDays times occurances days. For example, ValidDays 10 and
                        // occurances 3 from 1 Jan give an enddate 30 days later, on 31 Jan, in
                        // dd-MMM-yyyy form.
                        productDt.Rows[ictr]["enddate"] = Convert.ToDateTime(productDt.Rows[ictr]["NewActivationDate"]).AddDays(ValidDays * occurances).ToString("dd-MMM-yyyy");
                    }


                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return productDt;

        }
        /// <summary>
        /// Fills a new occupied-slot row with a product id and its activation and expiry text, so
        /// that later products in the slot search treat that span as taken. The activationdate
        /// assignment sits in a try with an empty catch, so if the target row lacks that column the
        /// mepi_ dates are still set.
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
        /// Gives each product row in ObjPriProductsDt a NewActivationDate and a NewExpiryDate. It
        /// first loads the member's existing products of producttype between actdate and expdate.
        /// When there are existing products, the new ones are placed longest first into the first
        /// free gap before, between or after them, and each placement is added to the
        /// existing-product table so that later products see it. When there are none, products are
        /// chained one after another from actdate. The table passed in is changed in place and
        /// returned.
        /// </summary>
        public static DataTable FunGetSlotForOverlappingProduct_MUltipleProductType(DataTable ObjPriProductsDt, int memberid, int tenantid, string producttype, String actdate, string expdate, string memberProductInfoId = null)
        {
            DataRow dr = null;
            DataTable checkdup = new DataTable();

            MySqlParameter[] dupParam = new MySqlParameter[6];
            String NewAct = null;
            String NewExp = null;
            int ValDays = 0;
            DataView dvMain = new DataView();
            DataView dvChk = new DataView();
            bool isAdjusted = false;
            DataView dvLastChk = null;

            try
            {

                dupParam[0] = new MySqlParameter("@MemberProductinfoid", memberProductInfoId);
                dupParam[1] = new MySqlParameter("@Memberid", memberid);
                dupParam[2] = new MySqlParameter("@activationfrom", actdate);
                dupParam[3] = new MySqlParameter("@activationto", expdate);
                dupParam[4] = new MySqlParameter("@mepi_prodtype", producttype);
                dupParam[5] = new MySqlParameter("@tenantid", tenantid);

                // The lookup runs on a connection of its own, not on any billing transaction.
                checkdup = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "PROC_CHECKDUPLICATEFORPRODUCT", dupParam).Tables[0];

                // Both columns are added without a type, so they hold strings. Only
                // NewActivationDate is checked, so the code relies on both columns being present
                // or absent together.
                if (!ObjPriProductsDt.Columns.Contains("NewActivationDate"))
                {
                    ObjPriProductsDt.Columns.Add("NewActivationDate");
                    ObjPriProductsDt.Columns.Add("NewExpiryDate");
                }
                ObjPriProductsDt.AcceptChanges();


                if (ObjPriProductsDt.Rows.Count > 0)
                {
                    if (checkdup.Rows.Count > 0)
                    {
                        dvMain = new DataView(ObjPriProductsDt);
                        // Sorting by prod_ValidDays descending handles the longest product first,
                        // so it gets the earliest gap it fits before shorter products fill the
                        // rest.
                        dvMain.Sort = "prod_ValidDays desc";


                        foreach (DataRowView ObjOrderRow in dvMain)
                        {

                            // The views are rebuilt for each product so that rows added to
                            // checkdup by earlier placements appear among the sorted existing
                            // periods.
                            dvChk = new DataView(checkdup);
                            dvChk.Sort = "activationdate";
                            dvLastChk = new DataView(ObjPriProductsDt);

                            ValDays = Convert.ToInt32(ObjOrderRow["prod_ValidDays"]);

                            // If the product's length is less than the span from actdate up to the
                            // earliest existing activation, it is placed straight at actdate.
                            // For example, with ValDays 30, an actdate of 1 Jan and an earliest
                            // activation of 15 Feb, the span is 45 days, so the product starts on 1
                            // Jan.
                            if (ValDays < (Convert.ToDateTime(dvChk[0]["mepi_activationdate"]) - Convert.ToDateTime(actdate)).TotalDays)
                            {
                                NewAct = actdate;

                                // Expiry is inclusive, activation plus ValDays minus 1, so 30 days
                                // from 1 Jan end on 30 Jan; a ValDays of zero ends on the
                                // activation day itself.
                                NewExp = Convert.ToDateTime(NewAct).AddDays(ValDays > 0 ? ValDays - 1 : 0).ToString("dd MMM yyyy");

                                ObjOrderRow["NewActivationDate"] = NewAct;
                                ObjOrderRow["NewExpiryDate"] = NewExp;

                                dr = checkdup.NewRow();
                                FunAddNewCampProduct(dvChk[0], ref dr, NewAct, NewExp);
                                checkdup.Rows.Add(dr);
                                dvMain.Table.AcceptChanges();

                            }
                            else
                            {
                                isAdjusted = false;
                                // Otherwise the existing periods are walked in activation order to
                                // find the first gap that is free and long enough. The first,
                                // middle and last periods differ only in which boundary ends the
                                // gap.
                                for (Int32 j = 0; j <= dvChk.Count - 1; j++)
                                {
                                    if (j == 0 & dvChk.Count > 1)
                                    {
                                        // A gap between two existing periods counts as taken when
                                        // any product already has new dates inside it, and the
                                        // search then moves to the next gap. The bounds are
                                        // wrapped in # marks, the DataView syntax for date
                                        // literals.
                                        dvLastChk.RowFilter = "NewActivationDate >= #" + dvChk[j]["mepi_expirydate"] + "# and NewExpiryDate <= #" + dvChk[j + 1]["mepi_activationdate"] + "#";
                                        if ((dvLastChk.Count > 0))
                                        {
                                            continue;
                                        }
                                        else if ((ValDays < (Convert.ToDateTime(dvChk[j + 1]["mepi_activationdate"]) - Convert.ToDateTime(dvChk[j]["mepi_expirydate"])).TotalDays))
                                        {
                                            // The product fits when ValDays is less than the gap
                                            // in days, and it then starts the day after the
                                            // earlier period's expiry. For example, an expiry of
                                            // 10 Jan and a next activation of 20 Feb leave 41
                                            // days, enough for 30, so the product runs from 11 Jan
                                            // to 9 Feb.
                                            NewAct = Convert.ToDateTime(dvChk[j]["mepi_expirydate"]).AddDays(1).ToString("dd MMM yyyy");
                                            NewExp = Convert.ToDateTime(NewAct).AddDays(ValDays > 0 ? ValDays - 1 : 0).ToString("dd MMM yyyy");

                                            ObjOrderRow["NewActivationDate"] = NewAct;
                                            ObjOrderRow["NewExpiryDate"] = NewExp;
                                            dr = checkdup.NewRow();
                                            FunAddNewCampProduct(ObjOrderRow, ref dr, NewAct, NewExp);
                                            checkdup.Rows.Add(dr);
                                            dvMain.Table.AcceptChanges();
                                            isAdjusted = true;
                                            break;
                                        }
                                    }
                                    else if (j == dvChk.Count - 1)
                                    {
                                        // For the last existing period the gap runs from its
                                        // expiry up to expdate; with a single existing period, j 0
                                        // lands here because the first branch needs two periods.
                                        // If no placed product sits in that gap, both branches
                                        // below put the product the day after that expiry. If one
                                        // does, the loop ends and this product gets no new dates.
                                        dvLastChk.RowFilter = "NewActivationDate >= #" + dvChk[j]["mepi_expirydate"] + "# and NewExpiryDate <= #" + expdate + "#";
                                        if ((dvLastChk.Count > 0))
                                        {
                                            continue;
                                        }
                                        else if ((ValDays < (Convert.ToDateTime(dvChk[j]["mepi_expirydate"]) - Convert.ToDateTime(expdate)).TotalDays))
                                        {
                                            NewAct = Convert.ToDateTime(dvChk[j]["mepi_expirydate"]).AddDays(1).ToString("dd MMM yyyy");
                                            NewExp = Convert.ToDateTime(NewAct).AddDays(ValDays > 0 ? ValDays - 1 : 0).ToString("dd MMM yyyy");

                                            ObjOrderRow["NewActivationDate"] = NewAct;
                                            ObjOrderRow["NewExpiryDate"] = NewExp;

                                            dr = checkdup.NewRow();
                                            FunAddNewCampProduct(ObjOrderRow, ref dr, NewAct, NewExp);
                                            checkdup.Rows.Add(dr);
                                            dvMain.Table.AcceptChanges();
                                            break;
                                        }
                                        else
                                        {
                                            NewAct = Convert.ToDateTime(dvChk[j]["mepi_expirydate"]).AddDays(1).ToString("dd MMM yyyy");
                                            NewExp = Convert.ToDateTime(NewAct).AddDays(ValDays > 0 ? ValDays - 1 : 0).ToString("dd MMM yyyy");

                                            ObjOrderRow["NewActivationDate"] = NewAct;
                                            ObjOrderRow["NewExpiryDate"] = NewExp;
                                            dr = checkdup.NewRow();
                                            FunAddNewCampProduct(ObjOrderRow, ref dr, NewAct, NewExp);
                                            checkdup.Rows.Add(dr);
                                            dvMain.Table.AcceptChanges();
                                            break;
                                        }

                                    }
                                    else
                                    {
                                        // Middle periods use the same free-gap and length test as
                                        // the first period.
                                        dvLastChk.RowFilter = "NewActivationDate >= #" + dvChk[j]["mepi_expirydate"] + "# and NewExpiryDate <= #" + dvChk[j + 1]["mepi_activationdate"] + "#";
                                        if ((dvLastChk.Count > 0))
                                        {
                                            continue;
                                        }
                                        else if ((ValDays < (Convert.ToDateTime(dvChk[j + 1]["mepi_activationdate"]) - Convert.ToDateTime(dvChk[j]["mepi_expirydate"])).TotalDays) & dvChk.Count > 1)
                                        {
                                            NewAct = Convert.ToDateTime(dvChk[j]["mepi_expirydate"]).AddDays(1).ToString("dd MMM yyyy");
                                            NewExp = Convert.ToDateTime(NewAct).AddDays(ValDays > 0 ? ValDays - 1 : 0).ToString("dd MMM yyyy");

                                            ObjOrderRow["NewActivationDate"] = NewAct;
                                            ObjOrderRow["NewExpiryDate"] = NewExp;
                                            dr = checkdup.NewRow();
                                            FunAddNewCampProduct(ObjOrderRow, ref dr, NewAct, NewExp);
                                            checkdup.Rows.Add(dr);
                                            dvMain.Table.AcceptChanges();
                                            break;
                                        }
                                    }
                                    // These lines run only when a gap was free but too short,
                                    // because continue and break both skip them.
                                    checkdup.DefaultView.Sort = "activationdate";
                                    ObjPriProductsDt.AcceptChanges();

                                }
                            }
                        }
                    }

                    else
                    {
                        DataView dvMain2 = null;
                        // Without existing products, rows that already hold a NewActivationDate
                        // are left as they are, and the rest are placed in row order.
                        for (int j = 0; j <= ObjPriProductsDt.Rows.Count - 1; j++)
                        {
                            if (ObjPriProductsDt.Rows[j]["NewActivationDate"] is DBNull)
                            {
                                // The count looks for another row of the same product type with a
                                // different product id.
                                if (Convert.ToInt32(ObjPriProductsDt.Compute("count(producttype)", "producttype=" + producttype + " and prod_productid <> " + ObjPriProductsDt.Rows[j]["prod_productid"])) > 0)
                                {
                                    dvMain2 = new DataView(ObjPriProductsDt);
                                    dvMain2.RowFilter = "producttype=" + producttype;
                                    dvMain2.Sort = "NewExpiryDate Desc";


                                    // The product starts the day after the latest NewExpiryDate
                                    // among products of this type, once one of them has dates. The
                                    // sort is on a string column, so the order follows the text of
                                    // the stored dates.
                                    if (!System.DBNull.Value.Equals(dvMain2[0]["NewExpiryDate"]))
                                    {
                                        ObjPriProductsDt.Rows[j]["NewActivationDate"] = Convert.ToDateTime(dvMain2[0]["NewExpiryDate"]).AddDays(1);
                                        ObjPriProductsDt.Rows[j]["NewExpiryDate"] = Convert.ToDateTime(ObjPriProductsDt.Rows[j]["NewActivationDate"]).AddDays(Convert.ToInt32(ObjPriProductsDt.Rows[j]["prod_ValidDays"]) - 1);
                                        // Each unplaced row that has an already dated sibling of this
                                        // type is chained, and the loop goes on to the next row.
                                        continue;
                                    }
                                }


                                // Otherwise (no sibling of this type, or none dated yet) the row
                                // starts at actdate.
                                ObjPriProductsDt.Rows[j]["NewActivationDate"] = actdate;
                                ObjPriProductsDt.Rows[j]["NewExpiryDate"] = Convert.ToDateTime(actdate).AddDays(Convert.ToInt32(ObjPriProductsDt.Rows[j]["prod_ValidDays"]) - 1);
                            }
                        }

                    }

                    // All assignments are accepted so that the returned rows carry no pending
                    // changes.
                    ObjPriProductsDt.AcceptChanges();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }


            return ObjPriProductsDt;
        }

        /// <summary>
        /// Records a further receipt against an existing bill, on a transaction opened here. The
        /// bill id arrives as Billid and is set as Ins_BillingId before CreateMembershipReceipt
        /// runs. The method commits only when ErrorObject is empty and returns JSON with the bill
        /// id and the receipt id; errors and exceptions come back with success false. No period
        /// check, recognition or accounting export runs on this path.
        /// </summary>
        public static string SaveReceipt(BillingModel ObjBill)
        {
            bool Ins_Bool = false;
            string message = string.Empty;
            ClsMemberBilling objMemBilling;
            MySqlTransaction trans = null;

            try
            {
                trans = DataProvider.GetTransaction();
                objMemBilling = new ClsMemberBilling();
                objMemBilling.tran = trans;
                objMemBilling._guid = Convert.ToString(Guid.NewGuid());

                objMemBilling._logtime = new List<LogTime>();

                objMemBilling._logtime.Add(new LogTime() { time = 0, functionname = "Start New Purchase", guid = objMemBilling._guid });

                objMemBilling.Tenantid = ObjBill.ClsBillingData.Tenantid;
                objMemBilling.Ins_BillingId = ObjBill.ClsBillingData.Billid;
                objMemBilling.Purchasedate = ObjBill.ClsBillingData.Purchasedate;
                objMemBilling.CurrentDateTime = ObjBill.ClsBillingData.CurrentDateTime;
                objMemBilling.ExternalReceiptno = ObjBill.ClsBillingData.ExternalReceiptno;
                objMemBilling.Memberid = ObjBill.ClsBillingData.Memberid;
                objMemBilling.Userid = ObjBill.ClsBillingData.Userid;
                objMemBilling.TenantPrefix = ObjBill.ClsBillingData.TenantPrefix;
                objMemBilling.posdecimal = ObjBill.ClsBillingData.posdecimal;
                objMemBilling.Balance = ObjBill.ClsBillingData.Balance;
                objMemBilling.hidcompulsoryfield = ObjBill.ClsBillingData.hidcompulsoryfield;
                objMemBilling.BillOwner = ObjBill.ClsBillingData.BillOwner;
                objMemBilling.productselected = ObjBill.ClsBillingData.productselected;
                objMemBilling.ReceiptAmtPaid = ObjBill.ClsBillingData.ReceiptAmtPaid;
                objMemBilling.BillingAmt = ObjBill.ClsBillingData.BillingAmt;
                objMemBilling.Additionalpaymentamt = ObjBill.ClsBillingData.Additionalpaymentamt;
                objMemBilling.membershiptotal = ObjBill.ClsBillingData.membershiptotal;
                objMemBilling.Emailid = ObjBill.ClsBillingData.Emailid;
                objMemBilling.Enquirydate = ObjBill.ClsBillingData.Enquirydate;
                objMemBilling.Memberpurchase_sessionownerrequired = ObjBill.ClsBillingData.Memberpurchase_sessionownerrequired;
                objMemBilling.Userdiscount = ObjBill.ClsBillingData.Userdiscount;
                objMemBilling.ReceiptComments = ObjBill.ClsBillingData.ReceiptComments;
                objMemBilling.Billingname = ObjBill.ClsBillingData.Billingname;
                objMemBilling.ExternalBillno = ObjBill.ClsBillingData.ExternalBillno;
                objMemBilling.BillingCycleDate = DateTime.MinValue;
                objMemBilling.EntMemberships = ObjBill.ClsMembershipData;
                objMemBilling.EntMembershipsOrg = ObjBill.ClsMembershipDataOrg;
                objMemBilling.EntAdditionalPayments = ObjBill.ClsAdditionalPaymentData;
                objMemBilling.EntPayment = ObjBill.ClsPaymentData;
                objMemBilling.EntFollowupData = ObjBill.ClsFollowupData;

                // The response reports whatever Ins_ReceiptId the receipt creation leaves on the
                // object.
                Ins_Bool = objMemBilling.CreateMembershipReceipt();

                if (objMemBilling.ErrorObject.Count == 0)
                {

                    if (trans != null)
                    {
                        if (trans.Connection != null)
                        {
                            if (trans.Connection.State != ConnectionState.Closed)
                            {
                                trans.Commit();
                            }
                        }
                    }

                    message = "{\"success\":\"true\",\"message\":\"\",\"billno\":\"" + objMemBilling.Ins_BillingId.ToString() + "\",\"receiptid\":\"" + objMemBilling.Ins_ReceiptId.ToString() + "\"}";
                }
                else
                {
                    // On errors the transaction is disposed without a commit, so the receipt is
                    // not kept.
                    if (trans != null)
                    {

                        if (trans.Connection != null)
                        {
                            if (trans.Connection.State != ConnectionState.Closed)
                            {
                                trans.Dispose();
                            }
                        }
                    }
                    message = "{\"success\":\"false\",\"message\":\"" + string.Join(",", objMemBilling.ErrorObject.ToArray()) + "\"}";
                }
            }
            catch (Exception ex)
            {
                if (trans != null)
                {

                    if (trans.Connection != null)
                    {
                        if (trans.Connection.State != ConnectionState.Closed)
                        {
                            trans.Dispose();
                        }
                    }
                }
                message = "{\"success\":\"false\",\"message\":\"" + ex.Message + "\"}";

            }
            finally
            {
                objMemBilling = null;
                ObjBill = null;
                // Disposal here happens only while the transaction still reports an open
                // connection.
                if (trans != null)
                {

                    if (trans.Connection != null)
                    {
                        if (trans.Connection.State != ConnectionState.Closed)
                        {
                            trans.Dispose();
                        }
                    }
                }
            }

            return message;
        }

        /// <summary>
        /// Builds a one-column table of the additional payments' descriptions, with one row per
        /// entry of _AllAdditionalPayment in order. The column name ends with a space, so code that
        /// reads the table must use that exact name. A null _AllAdditionalPayment throws, and the
        /// exception is thrown on to the caller.
        /// </summary>
        public static DataTable DtSaveAdditionalPayment(ClsMemberBilling objMemBilling)
        {
            DataTable compareadditional = new DataTable();

            try
            {

                compareadditional.Columns.Add("adpy_description ");

                for (int i = 0; i < objMemBilling._AllAdditionalPayment.Length; i++)
                {
                    DataRow dr = compareadditional.NewRow();
                    dr["adpy_description "] = objMemBilling._AllAdditionalPayment[i].adpy_description;
                    compareadditional.Rows.Add(dr);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return compareadditional;
        }

        public static DataTable FunGetStockByKeyFobID(string CurrentDate, int CenterID, string KeyfobID)
        {
            DataTable PublicDt;
            MySqlParameter[] objPriPara = new MySqlParameter[3] {
			new MySqlParameter("@GetDate", CurrentDate), 
			new MySqlParameter("@bpap_tenantId", CenterID), 
			new MySqlParameter("@KeyfobID", KeyfobID)
		};

            try
            {
                PublicDt = AldeRix.VelneVik.purchase.FunGetStockByKeyFobID(objPriPara);

            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return PublicDt;

        }
    }


}
