/*
 * Serves an offline billing client's synchronization against MySQL. The pull methods copy
 * tenant-scoped values from a request dictionary into MySqlParameters and return whatever
 * OfflineBillingDAL produces. Most pull and sync-bookkeeping methods catch their own exceptions,
 * pass them to Log_SyncError_Server and return an empty DataSet or zero, so a failure reaches the
 * caller looking like an empty result. SaveBillingPayment opens one MySqlTransaction, loads a
 * ClsMemberBilling from the BillingModel and lets CreateBillingPayment run validation, receipt,
 * payment and balance steps on it before committing. Other methods check and record
 * offline-id-to-server-id mappings and read or store per-table sync progress.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using AldeRix.VelneVik;
using AldeRix.CylaRio;
using System.Security.Cryptography;
using MySql.Data.MySqlClient;

namespace AldeRix.QuavoLin
{
    /// <summary>
    /// Has only static methods and no fields, so calls share no in-memory state; anything carried
    /// between calls is kept in the database through OfflineBillingDAL.
    /// </summary>
    public class OfflineBillingBLL
    {
        /// <summary>
        /// Sends the tenant and event ids from odata to the DAL's product query and returns its
        /// DataSet. With a Dictionary, a missing "tenantid" or "eventid" key makes the indexer
        /// throw KeyNotFoundException; that lands in the catch, is logged, and the caller gets the
        /// empty DataSet.
        /// </summary>
        public static DataSet Products_sync_pull(IDictionary<string, object> odata)
        {
            // Starts as an empty DataSet with zero tables, so the method returns a non-null value
            // even when the DAL call throws.
            DataSet dsResponse = new DataSet();
            try 
            {
                // The MySqlParameter(string, object) constructor takes the raw dictionary value,
                // so the parameter's type follows the runtime type the client sent, such as a long
                // or a string.
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@tenantid",odata["tenantid"]),
                                                        new MySqlParameter("@eventid",odata["eventid"])
                                                    };
                dsResponse = OfflineBillingDAL.Products_sync_pull(dbParams);
            }
            catch (Exception ex)
            {
                // The error location is the declaring type name plus the method name, here
                // "OfflineBillingBLL_Products_sync_pull", which is stored as the errorurl of the
                // log row.
                Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return dsResponse;
        }
        /// <summary>
        /// Follows the same tenant-and-event pull shape, routed to the DAL's product type query; on
        /// failure it logs and returns an empty DataSet.
        /// </summary>
        public static DataSet ProductType_sync_pull(IDictionary<string, object> odata)
        {
            DataSet dsResponse = new DataSet();
            try
            {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@tenantid",odata["tenantid"]),
                                                        new MySqlParameter("@eventid",odata["eventid"])
                                                    };
                dsResponse = OfflineBillingDAL.ProductType_sync_pull(dbParams);
            }
            catch (Exception ex)
            {
                Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return dsResponse;
        }
        /// <summary>
        /// Pulls user-to-tenant access links for the tenant and event. Both keys must be present in
        /// odata, or the call falls through to logging and an empty result.
        /// </summary>
        public static DataSet UserTenantAccessLink_sync_pull(IDictionary<string, object> odata)
        {
            DataSet dsResponse = new DataSet();
            try {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@tenantid",odata["tenantid"]),
                                                        new MySqlParameter("@eventid",odata["eventid"])
                                                    };
                dsResponse = OfflineBillingDAL.UserTenantAccessLink_sync_pull(dbParams);
            }
            catch (Exception ex)
            {
                Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return dsResponse;
        }
        /// <summary>
        /// Pulls user access templates using the same two parameters; errors are logged under
        /// "OfflineBillingBLL_UserAccessTemplate_sync_pull".
        /// </summary>
        public static DataSet UserAccessTemplate_sync_pull(IDictionary<string, object> odata)
        {
            DataSet dsResponse = new DataSet();
            try {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@tenantid",odata["tenantid"]),
                                                        new MySqlParameter("@eventid",odata["eventid"])
                                                    };
                dsResponse = OfflineBillingDAL.UserAccessTemplate_sync_pull(dbParams);
            }
            catch (Exception ex)
            {
                Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return dsResponse;
        }
        /// <summary>
        /// Pulls user rows for the tenant and event; like the other pulls, it never throws to its
        /// caller.
        /// </summary>
        public static DataSet ACUsers_sync_pull(IDictionary<string, object> odata)
        {
            DataSet dsResponse = new DataSet();
            try {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@tenantid",odata["tenantid"]),
                                                        new MySqlParameter("@eventid",odata["eventid"])
                                                    };
                dsResponse = OfflineBillingDAL.ACUsers_sync_pull(dbParams);
            }
            catch (Exception ex)
            {
                Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return dsResponse;
        }
        /// <summary>
        /// Pulls additional payment master rows for the tenant and event and returns the DAL's
        /// DataSet unchanged.
        /// </summary>
        public static DataSet BPAddPaymentmst_sync_pull(IDictionary<string, object> odata)
        {
            DataSet dsResponse = new DataSet();
            try 
            {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@tenantid",odata["tenantid"]),
                                                        new MySqlParameter("@eventid",odata["eventid"])
                                                    };
                dsResponse = OfflineBillingDAL.BPAddPaymentmst_sync_pull(dbParams);
            }
            catch(Exception ex)
            {
               Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return dsResponse;
        }
        /// <summary>
        /// Pulls additional payment group master rows; on failure the caller gets a DataSet with
        /// zero tables rather than an exception.
        /// </summary>
        public static DataSet BPAddPaymentGroupmst_sync_pull(IDictionary<string, object> odata)
        {
            DataSet dsResponse = new DataSet();
            try {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@tenantid",odata["tenantid"]),
                                                        new MySqlParameter("@eventid",odata["eventid"])
                                                    };
                dsResponse = OfflineBillingDAL.BPAddPaymentGroupmst_sync_pull(dbParams);
            }
            catch(Exception ex)
            {
                Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return dsResponse;
        }
        /// <summary>
        /// Pulls the parameter rows for the tenant and event through the same parameter pair.
        /// </summary>
        public static DataSet GymParameters_sync_pull(IDictionary<string, object> odata)
        {
            DataSet dsResponse = new DataSet();
            try {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@tenantid",odata["tenantid"]),
                                                        new MySqlParameter("@eventid",odata["eventid"])
                                                    };
                dsResponse = OfflineBillingDAL.GymParameters_sync_pull(dbParams);
            }
            catch (Exception ex)
            {
                Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return dsResponse;
        }
        /// <summary>
        /// Pulls the member common data for the tenant and event; errors are logged with the whole
        /// odata except a masked machinekey.
        /// </summary>
        public static DataSet GymMemberCommon_sync_pull(IDictionary<string, object> odata)
        {
            DataSet dsResponse = new DataSet();
            try {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@tenantid",odata["tenantid"]),
                                                        new MySqlParameter("@eventid",odata["eventid"])
                                                    };
                dsResponse = OfflineBillingDAL.GymMemberCommon_sync_pull(dbParams);
            }
            catch (Exception ex)
            {
                Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return dsResponse;
        }
        public static DataSet PaymentType_sync_pull(IDictionary<string, object> odata)
        {
            DataSet dsResponse = new DataSet();
            try
            {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@tenantid",odata["tenantid"])
                                                    };
                dsResponse = OfflineBillingDAL.PaymentType_sync_pull(dbParams);
            }
            catch (Exception ex)
            {
                Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return dsResponse;
        }

        /// <summary>
        /// Passes seven payload entries straight through as parameters in one DAL call. All seven
        /// keys must be present, and unlike the pull methods, errors propagate to the caller
        /// instead of being logged.
        /// </summary>
        public static DataSet Billing_sync_push(IDictionary<string, object> odata)
        {
            DataSet dsResponse = new DataSet();
            try
            {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@invoice",odata["invoice"]),
                                                        new MySqlParameter("@additionalpayment",odata["additionalpayment"]),
                                                        new MySqlParameter("@invoicepayment",odata["invoicepayment"]),
                                                        new MySqlParameter("@invoicesliplink",odata["invoicesliplink"]),
                                                        new MySqlParameter("@linkinvoice",odata["linkinvoice"]),
                                                        new MySqlParameter("@invoiceslip",odata["invoiceslip"]),
                                                        new MySqlParameter("@memberproductsdetailsinfo",odata["memberproductsdetailsinfo"])
                                                    };

                // Invoice, payments, slip links, slips and member product details travel together
                // in this single call.
                dsResponse = OfflineBillingDAL.Billing_sync_push(dbParams);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dsResponse;
        }
        /// <summary>
        /// Returns a JSON-shaped string instead of throwing. On success it carries billno and
        /// receiptid; on failure it carries either the joined ClsMemberBilling errors or the
        /// exception message. The caller's invoiceNo becomes the billing id.
        /// </summary>
        public static string SaveBillingPayment(BillingModel ObjBill, int invoiceNo)
        {
            bool result = false;
            string sresult = string.Empty;
            ClsMemberBilling clsMemberBilling;
            // Declared outside the try so both the else branch and the catch can dispose it.
            MySqlTransaction transaction = null;
            try
            {
                // The single transaction is handed to ClsMemberBilling through tran and reused by
                // the Common balance updates, so every write commits or is dropped together.
                transaction = DataProvider.GetTransaction();
                clsMemberBilling = new ClsMemberBilling();
                clsMemberBilling.tran = transaction;
                // Each scalar field is copied one by one from ObjBill.ClsBillingData. A new
                // billing field has to be added to this list, or ClsMemberBilling never receives
                // it.
                clsMemberBilling.CurrentDateTime = ObjBill.ClsBillingData.CurrentDateTime;
                clsMemberBilling.Tenantid = ObjBill.ClsBillingData.Tenantid;
                clsMemberBilling.Memberid = ObjBill.ClsBillingData.Memberid;
                clsMemberBilling.Userid = ObjBill.ClsBillingData.Userid;
                clsMemberBilling.BillOwner = ObjBill.ClsBillingData.BillOwner;
                clsMemberBilling.Balance = ObjBill.ClsBillingData.Balance;
                clsMemberBilling.ReceiptAmtPaid = ObjBill.ClsBillingData.ReceiptAmtPaid;
                clsMemberBilling.BillingAmt = ObjBill.ClsBillingData.BillingAmt;
                clsMemberBilling.Additionalpaymentamt = ObjBill.ClsBillingData.Additionalpaymentamt;
                clsMemberBilling.membershiptotal = ObjBill.ClsBillingData.membershiptotal;
                clsMemberBilling.Emailid = ObjBill.ClsBillingData.Emailid;
                clsMemberBilling.Enquirydate = ObjBill.ClsBillingData.Enquirydate;
                clsMemberBilling.Memberpurchase_sessionownerrequired = ObjBill.ClsBillingData.Memberpurchase_sessionownerrequired;
                clsMemberBilling.Userdiscount = ObjBill.ClsBillingData.Userdiscount;
                clsMemberBilling.ReceiptComments = ObjBill.ClsBillingData.ReceiptComments;
                clsMemberBilling.Billingname = ObjBill.ClsBillingData.Billingname;
                clsMemberBilling.Purchasedate = ObjBill.ClsBillingData.Purchasedate;
                clsMemberBilling.ExternalBillno = ObjBill.ClsBillingData.ExternalBillno;
                clsMemberBilling.ExternalReceiptno = ObjBill.ClsBillingData.ExternalReceiptno;
                clsMemberBilling.TenantPrefix = ObjBill.ClsBillingData.TenantPrefix;    
                // Runs after every scalar field above has been copied and before the membership,
                // payment and follow-up collections are attached.
                clsMemberBilling.SetMemberEnquiryDate();
                clsMemberBilling.EntMemberships = ObjBill.ClsMembershipData;
                clsMemberBilling.EntAdditionalPayments = ObjBill.ClsAdditionalPaymentData;
                clsMemberBilling.EntPayment = ObjBill.ClsPaymentData;
                clsMemberBilling.EntFollowupData = ObjBill.ClsFollowupData;
                // Seeds the billing id with the caller's invoice number; the success string
                // reports this same value as billno.
                clsMemberBilling.Ins_BillingId = invoiceNo;
                // A false result means ClsMemberBilling.ErrorObject holds the reasons, either
                // validation messages or a caught exception message.
                result = CreateBillingPayment(clsMemberBilling, ObjBill, invoiceNo);

                if (result == true)
                {
                    if (transaction != null)
                    {
                        // Commit runs only when the transaction is non-null and its connection
                        // state is anything other than Closed.
                        if (transaction.Connection.State != ConnectionState.Closed)
                            transaction.Commit();
                    }
                    // Example: with Ins_BillingId 1045 and Ins_ReceiptId 77, this yields
                    // {"success":"true","message":"","billno":"1045","receiptid":"77"}.
                    sresult ="{\"success\":\"true\",\"message\":\"\",\"billno\":\"" + clsMemberBilling.Ins_BillingId.ToString() + "\",\"receiptid\":\"" + clsMemberBilling.Ins_ReceiptId.ToString() + "\"}";
                }
                else
                {
                    // Disposing a MySqlTransaction that was never committed rolls it back, which
                    // discards every write CreateBillingPayment made.
                    if (transaction != null)
                        transaction.Dispose();
                    // Errors are joined with commas. For example, the errors "A" and "B" produce
                    // the message "A,B".
                    sresult = "{\"success\":\"false\",\"message\":\"" + String.Join(",", clsMemberBilling.ErrorObject.ToArray()) + "\"}";
                }
            }
            catch (Exception ex)
            {
                if (transaction != null)
                    transaction.Dispose();
                // Reached by exceptions outside CreateBillingPayment's own catch, such as a
                // failure in GetTransaction or while copying fields; ex.Message is placed into the
                // string as it stands.
                sresult = "{\"success\":\"false\",\"message\":\"" + ex.Message + "\"}";
            }
            finally
            {
                // These assignments clear only the local references; the caller's BillingModel
                // object is not changed.
                clsMemberBilling = null;
                ObjBill = null;
                transaction = null;
            }
            return sresult;
        }
        /// <summary>
        /// Looks up the "billing" table mapping for the tenant and offline id. If both server ids
        /// already exist, it returns a success string with them; otherwise, including on any error,
        /// it returns an empty string. A non-empty result therefore means this offline bill was
        /// already saved.
        /// </summary>
        public static string Billing_CheckOfflineIdMapping(BillingModel ObjBill)
        {
            string resp = string.Empty;
            try
            {
                MySqlParameter[] dbParams = new MySqlParameter[]{new MySqlParameter("@tenantid",ObjBill.ClsBillingData.Tenantid),
                                                                new MySqlParameter("@tablename","billing"),
                                                                new MySqlParameter("@offlineid",ObjBill.ClsBillingData.OfflineId)
                                                            };
                DataSet dsResponse = OfflineBillingDAL.Billing_CheckOfflineIdMapping(dbParams);
                // All three nested checks must pass: a table exists, it has a row, and both ids
                // convert to positive ints. For example, bill 12 with receipt 0 leaves resp empty.
                if (dsResponse.Tables.Count > 0)
                    if (dsResponse.Tables[0].Rows.Count > 0)
                        if (Convert.ToInt32(dsResponse.Tables[0].Rows[0]["bill_billingid"]) > 0 && Convert.ToInt32(dsResponse.Tables[0].Rows[0]["bire_receiptid"]) > 0)
                            resp = "{\"success\":\"true\",\"message\":\"offline id already exists!\",\"billno\":\"" + dsResponse.Tables[0].Rows[0]["bill_billingid"] + "\",\"receiptid\":\"" + dsResponse.Tables[0].Rows[0]["bire_receiptid"] + "\"}";
            }
            catch (Exception ex)
            {
                // Any failure, including a DBNull id that Convert.ToInt32 cannot cast, gives the
                // same empty string as "no mapping found".
                resp = "";
            }
            finally
            {
                ObjBill = null;
            }
            return resp;
        }
        /// <summary>
        /// Sends the bill and receipt ids with their offline ids for one tenant and returns the
        /// DAL's count. All five keys are required, and exceptions reach the caller.
        /// </summary>
        public static int Billing_UpdateOfflineMappings(IDictionary<string, object> odata)
        {
            int count = 0;
            try
            {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@bill_billingid",odata["bill_billingid"]),
                                                        new MySqlParameter("@bill_offlineid",odata["bill_offlineid"]),
                                                        new MySqlParameter("@bire_receiptid",odata["bire_receiptid"]),
                                                        new MySqlParameter("@bire_offlineid",odata["bire_offlineid"]),
                                                        new MySqlParameter("@tenantid",odata["tenantid"])
                                                    };
                count = OfflineBillingDAL.Billing_UpdateOfflineMappings(dbParams);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return count;
        }

        /// <summary>
        /// SetGlobalParameters and ValidateReceipt run first and fill ErrorObject, and nothing is
        /// saved unless it stays empty. SaveReceipt supplies Ins_ReceiptId before the payment,
        /// additional payment and PDC saves. The three Common updates run last, after every save,
        /// on the same transaction.
        /// </summary>
        private static bool CreateBillingPayment(ClsMemberBilling clsMemberBilling, BillingModel billingModel, int invoiceNo)
        {
            bool result = false;
            try
            {
                clsMemberBilling.SetGlobalParameters();
                clsMemberBilling.ValidateReceipt();
                if (clsMemberBilling.ErrorObject.Count == 0)
                {
                    // Reassigns the invoice number, so the billing id does not depend on anything
                    // the setup calls above left in Ins_BillingId.
                    clsMemberBilling.Ins_BillingId = invoiceNo;
                    clsMemberBilling.Ins_ReceiptId = clsMemberBilling.SaveReceipt();
                    clsMemberBilling.SavePayment();
                    clsMemberBilling.SaveReceiptAdditionalPayment();
                    clsMemberBilling.SavePDCDetails();
                    // Follow-up comments are considered only while a balance remains. For example,
                    // Balance 0 skips this block, while Balance 250 runs validateFollowupData.
                    if (clsMemberBilling.Balance > 0)
                    {
                        string FollowupStatus = clsMemberBilling.validateFollowupData();
                        // An empty status means the follow-up data passed. A non-empty status only
                        // skips SaveComments; nothing is added to ErrorObject, so the bill still
                        // saves.
                        if (FollowupStatus == "")
                        {
                            clsMemberBilling.SaveComments();
                        }
                    }
                    // Updates the enrollment balance by member, then the billing balance by bill
                    // id, then the member status, all on clsMemberBilling.tran.
                    Common.UpdateBalance_InMemberEnrollment(clsMemberBilling.tran, clsMemberBilling.Memberid);
                    Common.UpdateBalanceInBilling(clsMemberBilling.tran, clsMemberBilling.Ins_BillingId);
                    Common.FunUpdateMemberStatus(clsMemberBilling.Memberid, clsMemberBilling.tran);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = false;
                // Recording the message lets SaveBillingPayment put it in the failure string and
                // dispose the transaction without committing.
                clsMemberBilling.ErrorObject.Add(ex.Message);
            }
            return result;
        }
        public static DataSet Tenant_sync_pull(IDictionary<string, object> odata)
        {
            DataSet dsResponse = new DataSet();
            try
            {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@tenantid",odata["tenantid"])
                                                    };
                dsResponse = OfflineBillingDAL.Tenant_sync_pull(dbParams);
            }
            catch (Exception ex)
            {
                Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return dsResponse;

        }

        /// <summary>
        /// Pulls packages for the tenant and event in the same way as the other two-parameter
        /// pulls.
        /// </summary>
        public static DataSet Package_sync_pull(IDictionary<string, object> odata)
        {
            DataSet dsResponse = new DataSet();
            try
            {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@tenantid",odata["tenantid"]),
                                                        new MySqlParameter("@eventid",odata["eventid"])
                                                    };
                dsResponse = OfflineBillingDAL.Package_sync_pull(dbParams);
            }
            catch (Exception ex)
            {
                Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return dsResponse;

        }
        /// <summary>
        /// Pulls campaigns for the tenant and event; the caller gets an empty DataSet when anything
        /// throws.
        /// </summary>
        public static DataSet Campaign_sync_pull(IDictionary<string, object> odata)
        {
            DataSet dsResponse = new DataSet();
            try
            {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@tenantid",odata["tenantid"]),
                                                        new MySqlParameter("@eventid",odata["eventid"])
                                                    };
                dsResponse = OfflineBillingDAL.Campaign_sync_pull(dbParams);
            }
            catch (Exception ex)
            {
                Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return dsResponse;

        }
        /// <summary>
        /// Returns the DAL's scalar as an int. Convert.ToInt32(null) is 0 and errors also leave 0,
        /// so a missing match and a failure look the same. A DBNull scalar throws and ends up as 0
        /// too.
        /// </summary>
        public static int CheckTenantTokenCombination(IDictionary<string, object> odata)
        {
            int result = 0;
            try {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                            new MySqlParameter("@tenantid",odata["tenantid"]),
                                                            new MySqlParameter("@machinekey",odata["machinekey"])
                                                        };

                // When this call fails, the logged data details show machinekey as "***" rather
                // than its value.
                result = Convert.ToInt32(OfflineBillingDAL.CheckTenantTokenCombination(dbParams));
            }
            catch (Exception ex)
            {
                Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return result;

        }
        public static DataSet Get_CompanyTenantIPs(IDictionary<string, object> odata)
        {
            DataSet dsResponse = new DataSet();
            try
            {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@companyid",odata["companyid"]),
                                                        new MySqlParameter("@userid",odata["userid"]),
                                                        new MySqlParameter("@staticIP",odata["tenantStaticIP"])
                                                    };
                dsResponse = OfflineBillingDAL.Get_CompanyTenantIPs(dbParams);
            }
            catch (Exception ex)
            {
                Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return dsResponse;

        }
        /// <summary>
        /// Reads one tenant and table's last synced event id. It returns 0 both when the scalar is
        /// null, because Convert.ToInt64(null) is 0, and on any logged failure.
        /// </summary>
        public static long Get_LastSyncedEventID(IDictionary<string, object> odata)
        {
            long lastsynedeventid = 0;
            try {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@tenantid",odata["tenantid"]),
                                                        new MySqlParameter("@tablename",odata["tablename"])
                                                    };
                lastsynedeventid = Convert.ToInt64(OfflineBillingDAL.Get_LastSyncedEventID(dbParams));
            }
            catch (Exception ex)
            {
                Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return lastsynedeventid;
        }

        public static long Update_LastSyncedEventID(IDictionary<string, object> odata)
        {
            long result = 0;
            try {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@tenantid",odata["tenantid"]),
                                                        new MySqlParameter("@tablename",odata["tablename"]),
                                                        new MySqlParameter("@lastsyncedeventid",odata["eventid"]),
                                                        new MySqlParameter("@lastsyncedclientmaxid",odata["maxid"])
                                                    };
                result = Convert.ToInt64(OfflineBillingDAL.Update_LastSyncedEventID(dbParams));
            }
            catch (Exception ex)
            {
                Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return result;
        }

        /// <summary>
        /// Declared as object, but the only value it returns is a boxed long: the stored max id, or
        /// 0 on a null scalar or failure.
        /// </summary>
        public static object Get_LastSyncedClientMaxID(IDictionary<string, object> odata)
        {
            long lastsyncedclientmaxid = 0;
            try {
                MySqlParameter[] dbParams = new MySqlParameter[] {
                                                        new MySqlParameter("@tenantid",odata["tenantid"]),
                                                        new MySqlParameter("@tablename",odata["tablename"])
                                                    };
                lastsyncedclientmaxid = Convert.ToInt64(OfflineBillingDAL.Get_LastSyncedClientMaxID(dbParams));
            }
            catch (Exception ex)
            {
                Log_SyncError_Server(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + System.Reflection.MethodBase.GetCurrentMethod().Name, odata);
            }
            return lastsyncedclientmaxid;
        }
        /// <summary>
        /// Every field is optional. Missing keys default to an empty string, and ErrorDate defaults
        /// to DateTime.Now at the moment of the call. Any exception is discarded and the method
        /// returns 0, so logging never throws to its caller.
        /// </summary>
        public static int Log_SyncError(IDictionary<string, object> odata)
        {
            int result = 0;
            try
            {
                MySqlParameter[] dbParams = new MySqlParameter[]{                                             
                                 new MySqlParameter("@ErrorExeption", odata.ContainsKey("errorexeption")?odata["errorexeption"]:""),
                                 new MySqlParameter("@ErrorURL", odata.ContainsKey("errorurl")?odata["errorurl"]:""),
                                 new MySqlParameter("@ErrorDate", odata.ContainsKey("errordate")?odata["errordate"]:DateTime.Now), 
                                 new MySqlParameter("@TenantId", odata.ContainsKey("tenantid")?odata["tenantid"]:""), 
                                 new MySqlParameter("@Utility", odata.ContainsKey("utility")?odata["utility"]:""), 
                                 new MySqlParameter("@TenantIdName", odata.ContainsKey("tenantidname")?odata["tenantidname"]:""), 
                                 new MySqlParameter("@CreatedBy", odata.ContainsKey("createdby")?odata["createdby"]:""), 
                                 new MySqlParameter("@CreatedByName", odata.ContainsKey("createdbyname")?odata["createdbyname"]:""), 
                                 new MySqlParameter("@CompanyId", odata.ContainsKey("companyid")?odata["companyid"]:""), 
                                 new MySqlParameter("@CompanyName", odata.ContainsKey("companyname")?odata["companyname"]:""), 
                                 new MySqlParameter("@CenterDate", odata.ContainsKey("centerdate")?odata["centerdate"]:""), 
                                 new MySqlParameter("@DataDetails", odata.ContainsKey("datadetails")?odata["datadetails"]:"")
                         };
                // The DAL's scalar is converted to int; a null scalar gives 0.
                result = Convert.ToInt32(OfflineBillingDAL.Log_SyncError(dbParams));
            }
            catch (Exception ex)
            {

            }
            return result;
        }
        /// <summary>
        /// Flattens the request dictionary into key:value text and writes one row through
        /// Log_SyncError, tagged with the utility "offline billing server". Its own failures are
        /// swallowed, so the pull methods return normally after an error.
        /// </summary>
        private static void Log_SyncError_Server(object ex, string errorUrl, IDictionary<string, object> dataDetails)
        {
            try
            {
                string sErrorExeption = Convert.ToString(ex);
                string sErrorURL = errorUrl;
                // The tenant id falls back to -1 when the key is absent or its value is null.
                object tenantid = (dataDetails.ContainsKey("tenantid") ? dataDetails["tenantid"] : null) ?? -1;
                string sdatadetails = "";
                IDictionary<string, object> errorLog;
                foreach (string k in dataDetails.Keys)
                {
                    // The machinekey value is replaced by "***". For example, tenantid 5 and
                    // machinekey xyz give "tenantid:5,machinekey:***,", with a trailing comma, in
                    // the dictionary's enumeration order.
                    sdatadetails = sdatadetails + k + ":" + (k == "machinekey" ? "***" : dataDetails[k]) + ",";
                }
                errorLog = new Dictionary<string, object>();
                // Only five keys are set, so Log_SyncError fills the remaining fields with its
                // defaults, including the current time for ErrorDate.
                errorLog.Add("tenantid", tenantid);
                errorLog.Add("errorexeption", sErrorExeption);
                errorLog.Add("errorurl", sErrorURL);
                errorLog.Add("datadetails", sdatadetails);
                errorLog.Add("utility", "offline billing server");
                Log_SyncError(errorLog);
            }
            catch
            {
            }
        }



    }
}
