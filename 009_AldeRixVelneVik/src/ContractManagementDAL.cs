using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// Contracts, their products and additional payments, the recurring-billing bank files
    /// (download, upload, token sets) and contract cancellation/termination. A table of rows goes
    /// to its procedure as a JSON row array (p_jsondata, or p_json&lt;name&gt; where there are several).
    /// Writes return the rows the procedure changed.
    /// </summary>
    public partial class ContractManagementDAL : DataProvider
    {
        /// <summary>
        /// Each string is the procedure name exactly as the database spells it, so a rename here
        /// needs the same rename in the database.
        /// </summary>
        private const string S_PROC_CREATECONTRACT = "createContract";
        private const string S_PROC_UPDATECONTRACT = "updateContract";
        private const string S_PROC_ADDPPATOCONTRACT = "addPPAToContract";
        private const string S_PROC_INSERTCONTRACTMASTER = "insertcontractmaster";
        private const string S_PROC_UPDATECONTRACTMASTER = "updatecontractmaster";
        private const string S_PROC_GETMEMBERTOKEDETAILS = "getmembertokedetails";
        private const string S_PROC_VERIYSTOREDOWNLOADDATA = "veriystoredownloaddata";
        private const string S_PROC_INSERTADDPAYMST = "insertaddpaymst";
        private const string S_PROC_UPDATEADDPAYMST = "updateaddpaymst";
        private const string S_PROC_INSERTSALESCOMDATA = "insertsalescomdata";
        private const string S_PROC_INSERTCONTRACTDETAILS = "insertcontractdetails";
        private const string S_PROC_UPDATECONTRACTDETAILS = "updatecontractdetails";
        private const string S_PROC_UPDATECONTRACTADDITIONALPAYMENT = "updatecontractadditionalpayment";
        private const string S_PROC_GETCONTRACTMASTER = "getcontractmaster";
        private const string S_PROC_GETRENEWALCONTRACTMASTERS = "getrenewalcontractmasters";
        private const string S_PROC_UPDATERENWALDATA = "updateRenwalData";
        private const string S_PROC_UPDATERENWALDATA_GETUPDATEDDATA = "updateRenwalData_GetUpdatedData";
        private const string S_PROC_INSERTRCCRECORDSFIELD = "InsertRccRecordsField";
        private const string S_PROC_GETUSERDETAILSFOROTP = "getuserDetailsforotp";
        private const string S_PROC_VALIDATEOTP = "validateotp";
        private const string S_PROC_GETBANKFILE = "getbankfile";
        private const string S_PROC_GETRESPONSECODE = "GetResponseCode";
        private const string S_PROC_STOREDOWNLOADEDDATA = "StoreDownloadedData";
        private const string S_PROC_VERIFYRECURRINGUPLOADDATA = "VerifyRecurringuploaddata";
        private const string S_PROC_LOGRECURRINGOTPBYSENDGRID = "LogRecurringotpbysendgrid";
        private const string S_PROC_GETBANKFILEDETAILS = "GetBankFileDetails";
        private const string S_PROC_VERIFYUPLOADTOKENSET = "VerifyuploadTokenSet";
        private const string S_PROC_UPDATECARDMAPPINGWITHCONTRACT = "UpdateCardmappingwithcontract";
        private const string S_PROC_STOREFINALDOWNLOADDATA = "StorefinalDownloadData";
        private const string S_PROC_STORESABANKFILEHISTORY = "StoreSABankFileHistory";
        private const string S_PROC_GETMEMBERCONTRACTDETAILS = "getMemberContractDetails";
        private const string S_PROC_GETMEMBERCONTRACTPAYMENTDETAILS = "getMemberContractPaymentDetails";
        private const string S_PROC_GETFUTUREADVANCEFREEFREEZEBEFORECANCEL = "GetFutureAdvanceFreeFreezebeforecancel";
        private const string S_PROC_REQUESTFORCANCELCONTRACT = "Requestforcancelcontract";
        private const string S_PROC_VALIDATECANCELREQUEST = "validatecancelrequest";
        private const string S_PROC_GETMEMBERCONTRACTDETAILS_CANCEL = "GetMembercontractDetails_Cancel";
        private const string S_PROC_GETPERIODFORACTIVATIONCONTRACT = "getPeriodforActivationcontract";
        private const string S_PROC_GETDEPOSITAMOUNTTOCHARGE = "Getdepositamounttocharge";
        private const string S_PROC_VALIDATECANCELREQUESTISADJUSTEDWITHDEPOSIT = "ValidateCancelrequestisadjustedwithdeposit";
        private const string S_PROC_CANCELCONTRACTCANCELREQUEST = "CancelContractCancelrequest";
        private const string S_PROC_REACTIVATECONTRACT = "ReactivateContract";
        private const string S_PROC_GETCONTRACTTENANTID = "GetContractTenantid";
        private const string S_PROC_GETCANCELREQUESTEDCONTRACT = "Getcancelrequestedcontract";
        private const string S_PROC_CANCELLEDCONTRACT = "Cancelledcontract";
        private const string S_PROC_UPDATECONTRACTADJUSTMENT = "UpdatecontractAdjustment";
        private const string S_PROC_GETTERMINATIONSETTINOFTENANT = "GetTerminationsettinoftenant";
        private const string S_PROC_GETMEMBERFORTERMINATION = "GetMemberForTermination";
        private const string S_PROC_TERMINATECONTRACT = "Terminatecontract";
        private const string S_PROC_GETCANCELANDREACTIVATE = "GetCancelandreactivate";
        private const string S_PROC_UPDATEFINALPROCESS = "Updatefinalprocess";

        // Contract masters

        /// <summary>
        /// Creates the contracts of the rows; returns the contracts created.
        /// </summary>
        public static DataTable createContract(MySqlTransaction tran, DataTable dt)
        {
            // Only the first result set is returned. Tables[0] throws if the procedure returns
            // none. Each row becomes a JSON object keyed by column name, so the procedure reads
            // fields by the DataTable's column names.
            return SqlHelper.ExecuteDataset(tran, S_PROC_CREATECONTRACT, new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt))).Tables[0];
        }

        /// <summary>
        /// Updates the contracts of the rows; returns the contracts updated.
        /// </summary>
        public static DataTable updateContract(MySqlTransaction tran, DataTable dt)
        {
            // Same shape as createContract, so the rows' column names must match the keys the
            // update procedure reads.
            return SqlHelper.ExecuteDataset(tran, S_PROC_UPDATECONTRACT, new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt))).Tables[0];
        }

        /// <summary>
        /// Both tables are sent as separate JSON arrays in one call, so products and additional
        /// payments are written together within the caller's transaction.
        /// </summary>
        public static int addPPAToContract(MySqlTransaction tran, DataTable dtcontractproducts, DataTable dtadditionalpayment)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_ADDPPATOCONTRACT,
                new MySqlParameter("p_jsoncontractproducts", JsonConvert.SerializeObject(dtcontractproducts)),
                new MySqlParameter("p_jsonadditionalpayment", JsonConvert.SerializeObject(dtadditionalpayment)));
        }

        public static int insertcontractmasterDAL(MySqlTransaction tran, DataTable dt)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_INSERTCONTRACTMASTER, new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt)));
        }

        public static int updatecontractmasterDAL(MySqlTransaction tran, DataTable dt)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_UPDATECONTRACTMASTER, new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt)));
        }

        /// <summary>
        /// Insert and update send the same four parameters. An empty table serializes to "[]", and
        /// a null table to the JSON literal null rather than an empty array.
        /// </summary>
        public static int insertcontractdetailsDAL(MySqlTransaction tran, DataTable dt_master, DataTable dt_products, DataTable dtadditionalpayment, int tenantid)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_INSERTCONTRACTDETAILS,
                new MySqlParameter("p_jsonmaster", JsonConvert.SerializeObject(dt_master)),
                new MySqlParameter("p_jsonproducts", JsonConvert.SerializeObject(dt_products)),
                new MySqlParameter("p_jsonadditionalpayment", JsonConvert.SerializeObject(dtadditionalpayment)),
                new MySqlParameter("p_tenantid", tenantid));
        }

        public static int updatecontractdetailsDAL(MySqlTransaction tran, DataTable dt_master, DataTable dt_products, DataTable dtadditionalpayment, int tenantid)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_UPDATECONTRACTDETAILS,
                new MySqlParameter("p_jsonmaster", JsonConvert.SerializeObject(dt_master)),
                new MySqlParameter("p_jsonproducts", JsonConvert.SerializeObject(dt_products)),
                new MySqlParameter("p_jsonadditionalpayment", JsonConvert.SerializeObject(dtadditionalpayment)),
                new MySqlParameter("p_tenantid", tenantid));
        }

        /// <summary>
        /// The payment rows go as one JSON array, alongside the contract and tenant ids they belong
        /// to.
        /// </summary>
        public static int updatecontractadditionalpaymentDAL(MySqlTransaction tran, DataTable dt_additionalpayment, int tenantid, int ContractID)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_UPDATECONTRACTADDITIONALPAYMENT,
                new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt_additionalpayment)),
                new MySqlParameter("p_tenantid", tenantid),
                new MySqlParameter("p_contractid", ContractID));
        }

        /// <summary>
        /// No transaction, so this read does not see uncommitted writes made through a caller's
        /// transaction on another connection.
        /// </summary>
        public static DataSet getcontractmasterDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETCONTRACTMASTER, param);
        }

        public static DataSet getrenewalcontractmastersDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETRENEWALCONTRACTMASTERS, param);
        }

        // Additional payments and sales commission

        public static int insertaddpaymstDAL(MySqlTransaction tran, string companyid, string tenantid, string bpap_name, string bpap_status, string bpap_comp_type, string comp_def_amt, string group, string compulsory, string numberoftimes, string Serviceowner, string tallymap, string pickcolor, string pickicon, string bpap_Level, string createdby, string createdDate, string multiplicity, string nonmember_compamt, DataTable dt_SC_addpaymst)
        {
            // Passing null for bpap_id keeps p_bpap_id off the insert call.
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_INSERTADDPAYMST, AddPayMstParameters(companyid, tenantid, bpap_name, bpap_status, bpap_comp_type, comp_def_amt, group, compulsory, numberoftimes, Serviceowner, tallymap, pickcolor, pickicon, bpap_Level, createdby, createdDate, multiplicity, nonmember_compamt, null, dt_SC_addpaymst));
        }

        public static int updateaddpaymstDAL(MySqlTransaction tran, string companyid, string tenantid, string bpap_name, string bpap_status, string bpap_comp_type, string comp_def_amt, string group, string compulsory, string numberoftimes, string Serviceowner, string tallymap, string pickcolor, string pickicon, string bpap_Level, string createdby, string createdDate, string multiplicity, string nonmember_compamt, string bpap_id, DataTable dt_SC_addpaymst)
        {
            // bpap_id is passed through as given. If it is null, the update call goes out without
            // p_bpap_id, just like an insert.
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_UPDATEADDPAYMST, AddPayMstParameters(companyid, tenantid, bpap_name, bpap_status, bpap_comp_type, comp_def_amt, group, compulsory, numberoftimes, Serviceowner, tallymap, pickcolor, pickicon, bpap_Level, createdby, createdDate, multiplicity, nonmember_compamt, bpap_id, dt_SC_addpaymst));
        }

        /// <summary>
        /// The additional payment's fields and its service-owner commission rows (p_jsondata); bpap_id only on update.
        /// </summary>
        private static MySqlParameter[] AddPayMstParameters(string companyid, string tenantid, string bpap_name, string bpap_status, string bpap_comp_type, string comp_def_amt, string group, string compulsory, string numberoftimes, string Serviceowner, string tallymap, string pickcolor, string pickicon, string bpap_Level, string createdby, string createdDate, string multiplicity, string nonmember_compamt, string bpap_id, DataTable dt_SC_addpaymst)
        {
            // Every field travels as a string, so the procedure gets them in whatever format the
            // caller produced them. The commission rows follow as one JSON array.
            MySqlParameter[] param = {
                new MySqlParameter("p_companyid", companyid),
                new MySqlParameter("p_tenantid", tenantid),
                new MySqlParameter("p_bpap_name", bpap_name),
                new MySqlParameter("p_bpap_status", bpap_status),
                new MySqlParameter("p_bpap_comp_type", bpap_comp_type),
                new MySqlParameter("p_comp_def_amt", comp_def_amt),
                new MySqlParameter("p_group", group),
                new MySqlParameter("p_compulsory", compulsory),
                new MySqlParameter("p_numberoftimes", numberoftimes),
                new MySqlParameter("p_serviceowner", Serviceowner),
                new MySqlParameter("p_tallymap", tallymap),
                new MySqlParameter("p_pickcolor", pickcolor),
                new MySqlParameter("p_pickicon", pickicon),
                new MySqlParameter("p_bpap_level", bpap_Level),
                new MySqlParameter("p_createdby", createdby),
                new MySqlParameter("p_createddate", createdDate),
                new MySqlParameter("p_multiplicity", multiplicity),
                new MySqlParameter("p_nonmember_compamt", nonmember_compamt),
                new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt_SC_addpaymst))
            };
            // Only null counts as "no id". An empty string is still appended as p_bpap_id.
            if (bpap_id == null)
            {
                return param;
            }
            // Arrays cannot grow, so the id goes on a copy one longer. With the 19 parameters
            // above, withid has 20 and p_bpap_id sits at index 19, after p_jsondata.
            MySqlParameter[] withid = new MySqlParameter[param.Length + 1];
            param.CopyTo(withid, 0);
            withid[param.Length] = new MySqlParameter("p_bpap_id", bpap_id);
            return withid;
        }

        public static int insertsalescomdataDAL(MySqlTransaction tran, string _tenantid, string _startdate, string _enddate, string _planname, string _status, string _createdby, string _createdDate, string _commissionon, DataTable dt_SC_incentiveplan)
        {
            // Dates arrive as strings and are sent untouched, so their format is the caller's to
            // get right.
            MySqlParameter[] param = {
                new MySqlParameter("p_tenantid", _tenantid),
                new MySqlParameter("p_startdate", _startdate),
                new MySqlParameter("p_enddate", _enddate),
                new MySqlParameter("p_planname", _planname),
                new MySqlParameter("p_status", _status),
                new MySqlParameter("p_createdby", _createdby),
                new MySqlParameter("p_createddate", _createdDate),
                new MySqlParameter("p_commissionon", _commissionon),
                new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt_SC_incentiveplan))
            };
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_INSERTSALESCOMDATA, param);
        }

        // Renewal and recurring billing (bank files)

        /// <summary>
        /// The contracts due on the effective date with their card tokens, for the download file.
        /// </summary>
        public static DataSet getmembertokedetailsDAL(MySqlParameter[] param)
        {
            // Returns every result set the procedure produces. Callers pick the tables they need.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETMEMBERTOKEDETAILS, param);
        }

        /// <summary>
        /// The downloads already stored for the tenant, billing date and success response (first
        /// table) and those of them that may be downloaded again (second table).
        /// </summary>
        public static DataSet DALveriystoredownloaddata(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_VERIYSTOREDOWNLOADDATA, param);
        }

        /// <summary>
        /// Shares its parameter list with updateRenwalData_GetUpdatedData through
        /// RenwalDataParameters, so both procedures receive the same six names.
        /// </summary>
        public static int updateRenwalDataDAL(MySqlTransaction tran, DataTable dt, int tenantid, DateTime UpdateDate, int updatedby, string TokeinId, string Successresponse)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_UPDATERENWALDATA, RenwalDataParameters(dt, tenantid, UpdateDate, updatedby, TokeinId, Successresponse));
        }

        /// <summary>
        /// As updateRenwalDataDAL; returns the contracts it updated.
        /// </summary>
        public static DataTable updateRenwalData_GetUpdatedData(MySqlTransaction tran, DataTable dt, int tenantid, DateTime UpdateDate, int updatedby, string TokeinId, string Successresponse)
        {
            // Runs in the caller's transaction. The returned rows reflect changes that are not yet
            // committed until that transaction commits.
            return SqlHelper.ExecuteDataset(tran, S_PROC_UPDATERENWALDATA_GETUPDATEDDATA, RenwalDataParameters(dt, tenantid, UpdateDate, updatedby, TokeinId, Successresponse)).Tables[0];
        }

        /// <summary>
        /// UpdateDate goes as a typed DateTime, not as a formatted string. TokeinId is sent under
        /// the name p_tokenid.
        /// </summary>
        private static MySqlParameter[] RenwalDataParameters(DataTable dt, int tenantid, DateTime UpdateDate, int updatedby, string TokeinId, string Successresponse)
        {
            MySqlParameter[] param = {
                new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt)),
                new MySqlParameter("p_tenantid", tenantid),
                new MySqlParameter("p_updatedate", UpdateDate),
                new MySqlParameter("p_updatedby", updatedby),
                new MySqlParameter("p_tokenid", TokeinId),
                new MySqlParameter("p_successresponse", Successresponse)
            };
            return param;
        }

        public static int InsertRccRecordsFieldDAL(MySqlParameter[] param)
        {
            // Runs on its own connection, so this insert commits independently of any transaction
            // a caller may hold.
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_INSERTRCCRECORDSFIELD, param);
        }

        public static DataSet getuserDetailsforotpDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETUSERDETAILSFOROTP, param);
        }

        public static DataTable validateotpDAL(MySqlParameter[] param)
        {
            // Only the first result set is kept. Tables[0] throws if the procedure returns none.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_VALIDATEOTP, param).Tables[0];
        }

        public static DataTable getbankfilepDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETBANKFILE, param).Tables[0];
        }

        /// <summary>
        /// The tenant's bank response codes, as JSON in the first cell.
        /// </summary>
        public static DataTable DAL_GetResponseCode(MySqlParameter[] param)
        {
            // Only the first table is kept. The codes come back as JSON in its first cell, and the
            // caller still has to parse them.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETRESPONSECODE, param).Tables[0];
        }

        public static int StoreDownloadedDataDAL(DataTable dt)
        {
            // Not transactional with the other bank-file writes. If a later step fails, this store
            // stays committed.
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_STOREDOWNLOADEDDATA, new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt)));
        }

        /// <summary>
        /// Matches the uploaded response rows against the stored download.
        /// </summary>
        public static DataSet VerifyRecurringuploaddataDAL(DataTable dt)
        {
            // The uploaded rows go as one JSON array. All result sets are returned for the caller
            // to split.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_VERIFYRECURRINGUPLOADDATA, new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt)));
        }

        public static int LogRecurringotpbysendgridDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_LOGRECURRINGOTPBYSENDGRID, param);
        }

        public static DataSet DALGetBankFileDetails(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETBANKFILEDETAILS, param);
        }

        public static DataSet DALVerifyuploadTokenSet(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_VERIFYUPLOADTOKENSET, param);
        }

        /// <summary>
        /// Runs inside the caller's transaction, so the card mapping rolls back along with the rest
        /// of that work.
        /// </summary>
        public static int UpdateCardmappingwithcontractDAL(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_UPDATECARDMAPPINGWITHCONTRACT, param);
        }

        public static int StorefinalDownloadDataDLL(DataTable dt, DateTime installmentDate, DateTime CreatedDate, int Createdby)
        {
            // Commits on its own connection. The dates go as typed DateTime values, and the rows
            // as one JSON array.
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_STOREFINALDOWNLOADDATA,
                new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt)),
                new MySqlParameter("p_installmentdate", installmentDate),
                new MySqlParameter("p_createddate", CreatedDate),
                new MySqlParameter("p_createdby", Createdby));
        }

        public static int StoreSABankFileHistory(DataTable dt)
        {
            // Each call commits independently, so a repeated call with the same rows sends them
            // again.
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_STORESABANKFILEHISTORY, new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt)));
        }

        // Member contracts, cancellation and termination

        public static DataTable getMemberContractDetailsDAL(MySqlParameter[] param)
        {
            // Only the first result set is kept. Tables[0] throws if the procedure returns none.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETMEMBERCONTRACTDETAILS, param).Tables[0];
        }

        public static DataTable getMemberContractPaymentDetailsDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETMEMBERCONTRACTPAYMENTDETAILS, param).Tables[0];
        }

        public static DataSet GetFutureAdvanceFreeFreezebeforecancelDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETFUTUREADVANCEFREEFREEZEBEFORECANCEL, param);
        }

        /// <summary>
        /// From here on the methods are instance members, so callers need a ContractManagementDAL
        /// object to use them.
        /// </summary>
        public int RequestforcancelcontractDAL(MySqlTransaction tran, MySqlParameter[] param)
        {
            // Runs in the caller's transaction. The request is only committed when that
            // transaction is.
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_REQUESTFORCANCELCONTRACT, param);
        }

        public DataTable validatecancelrequestDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_VALIDATECANCELREQUEST, param).Tables[0];
        }

        /// <summary>
        /// The member's contract with what a cancellation needs (the static getMemberContractDetailsDAL lists contracts).
        /// </summary>
        public DataSet GetMembercontractDetailsDAL(MySqlParameter[] param)
        {
            // Returns all result sets, unlike the static getMemberContractDetailsDAL, which keeps
            // only the first table.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETMEMBERCONTRACTDETAILS_CANCEL, param);
        }

        public DataSet getPeriodforActivationcontractDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETPERIODFORACTIVATIONCONTRACT, param);
        }

        public DataTable GetdepositamounttochargeDAL(MySqlParameter[] param)
        {
            // Only the first table is kept. Tables[0] throws if the procedure returns none.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETDEPOSITAMOUNTTOCHARGE, param).Tables[0];
        }

        public DataTable ValidateCancelrequestisadjustedwithdepositDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_VALIDATECANCELREQUESTISADJUSTEDWITHDEPOSIT, param).Tables[0];
        }

        public int CancelContractCancelrequestDAL(MySqlTransaction tran, MySqlParameter[] param)
        {
            // Writes through the caller's transaction, so it commits or rolls back together with
            // the caller's other steps.
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_CANCELCONTRACTCANCELREQUEST, param);
        }

        public int ReactivateContractDAL(MySqlTransaction tran, MySqlParameter[] param)
        {
            // Writes through the caller's transaction, so it commits or rolls back together with
            // the caller's other steps.
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_REACTIVATECONTRACT, param);
        }

        public DataTable GetContractTenantidDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETCONTRACTTENANTID, param).Tables[0];
        }

        public DataSet GetcancelrequestedcontractDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETCANCELREQUESTEDCONTRACT, param);
        }

        /// <summary>
        /// Runs in the caller's transaction, or on its own connection when there is none.
        /// </summary>
        public int CancelledcontractDAL(MySqlTransaction tran, MySqlParameter[] param)
        {
            // With no transaction, the write commits at once on a fresh connection. With one, it
            // commits or rolls back together with the caller's other steps.
            if (tran == null)
            {
                return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_CANCELLEDCONTRACT, param);
            }
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_CANCELLEDCONTRACT, param);
        }

        public int UpdatecontractAdjustmentDAL(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_UPDATECONTRACTADJUSTMENT, param);
        }

        /// <summary>
        /// The tenants' termination settings (after how many unpaid months a contract is terminated).
        /// </summary>
        public DataTable GetTerminationsettinoftenantDLL()
        {
            // The procedure takes no parameters, so this uses the overload that states CommandType
            // explicitly instead of passing a parameter array.
            return SqlHelper.ExecuteDataset(GetConnectionString(), CommandType.StoredProcedure, S_PROC_GETTERMINATIONSETTINOFTENANT).Tables[0];
        }

        public DataTable GetMemberForTerminationdll(MySqlParameter[] param)
        {
            // Only the first table is kept. Tables[0] throws if the procedure returns none.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETMEMBERFORTERMINATION, param).Tables[0];
        }

        public int TerminatecontractDAL(MySqlTransaction tran, MySqlParameter[] param)
        {
            // Runs in the caller's transaction, so a failure later in that transaction undoes the
            // termination too.
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_TERMINATECONTRACT, param);
        }

        public DataSet GetCancelandreactivateDLL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETCANCELANDREACTIVATE, param);
        }

        public int UpdatefinalprocessDAL(MySqlTransaction tran, MySqlParameter[] param)
        {
            // Runs in the caller's transaction and commits only when the caller commits.
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_UPDATEFINALPROCESS, param);
        }
    }
}
