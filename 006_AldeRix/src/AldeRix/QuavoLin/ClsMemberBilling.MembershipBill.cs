/*
 * Runs three billing workflows on the instance's shared MySQL transaction `tran`: membership
 * purchase, point-of-sale sale and receipt-only payment. It also holds small read helpers for
 * tenants, recurring-billing members and frozen contract payments. Each Create method first calls
 * SetGlobalParameters and the Validate methods, which report problems through the shared
 * ErrorObject list, and saves only when that list is still empty. The save steps run in a fixed
 * order and hand generated ids to later steps through fields such as Ins_BillingId and
 * Ins_ReceiptId. None of the Create methods commits `tran`. On an exception they add its message
 * to ErrorObject and rethrow it.
 */
using System;
using System.Linq;
using System.Diagnostics;
using Microsoft.ApplicationBlocks.Data;
using System.Data;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using AldeRix.CylaRio;
using System.Data.SqlClient;
using Newtonsoft.Json;


namespace AldeRix.QuavoLin
{
    public partial class ClsMemberBilling
    {
        /// <summary>
        /// Validates and saves a full membership purchase: memberships, bill, free memberships,
        /// additional payments, receipt, payment, cheque details, comments, taxes, agreement,
        /// contract group and key fob, all on `tran`. Each step is timed with a fresh stopwatch,
        /// and an entry named "newpurchase:&lt;step&gt;" is added to _logtime under _guid. Most
        /// entries after SaveBill are suffixed with the new bill id so they can be matched to the
        /// bill. Returns true only when ErrorObject was empty after validation and every save step
        /// ran without throwing.
        /// </summary>
        public bool CreateMembershipBill()
        {
            // Stays false unless the whole save block completes.
            bool Cre_status = false;
            string Err_msg = "";
            Stopwatch sw = Stopwatch.StartNew();
            try
            {
                // Follow-up data is validated only when Balance is above zero. A non-empty result
                // is an error text whose "@$$@" markers become commas before it is added to
                // ErrorObject, which later blocks the save block.
                if (Balance > 0)
                {
                    sw = Stopwatch.StartNew();
                    // Err_msg keeps this result for the whole method and is checked again near the
                    // end.
                    Err_msg = validateFollowupData();
                    sw.Stop();
                    _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:validateFollowupData", guid = _guid });
                    if (Err_msg != "")
                    {
                        Err_msg = Err_msg.Replace("@$$@", ",");
                        ErrorObject.Add(Err_msg);
                        Cre_status = false;
                    }
                }
                sw = Stopwatch.StartNew();
                // Global parameters are set before the Validate calls run.
                SetGlobalParameters();
                sw.Stop();
                _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:SetGlobalParameters", guid = _guid });
                sw = Stopwatch.StartNew();
                ValidateMembership();
                sw.Stop();
                _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:ValidateMembership", guid = _guid });
                sw = Stopwatch.StartNew();
                ValidateBilling();
                sw.Stop();
                _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:ValidateBilling", guid = _guid });
                sw = Stopwatch.StartNew();
                ValidateReceipt();
                sw.Stop();
                _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:ValidateReceipt", guid = _guid });
                sw = Stopwatch.StartNew();
                // Collects the distinct product ids of all memberships into one comma list; for
                // example, products "5", "7", "5" give "5,7". Member and tenant ids come from the
                // first membership, so EntMemberships must hold at least one entry or the indexing
                // throws.
                string[] productids = EntMemberships.Select(o => o.Mepi_ProductID).Distinct().ToArray();
                ValidateBaseMemberShipAvailable(Convert.ToInt32(EntMemberships[0].mepi_MemberId), Convert.ToInt32(EntMemberships[0].Mepi_tenantId), string.Join(",", productids));
                sw.Stop();
                _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:ValidateBaseMemberShipAvailable", guid = _guid });
                sw = Stopwatch.StartNew();
                SaveGroup();
                sw.Stop();
                _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:SaveGroup", guid = _guid });
                // Replaces the BillingAmt string with itself minus the member's total tax. For
                // example, "1180" with a tax total of 180 becomes "1000". This runs before the
                // error check, so SaveBill and the tender total below both see the reduced figure.
                BillingAmt = Convert.ToString(Convert.ToDecimal(BillingAmt) - getTotalTax(Convert.ToInt32(EntMemberships[0].mepi_MemberId), Convert.ToInt32(EntMemberships[0].Mepi_tenantId)));
                // Nothing is written unless every validation above left ErrorObject empty.
                if (ErrorObject.Count == 0)
                {
                    //Logging
                    sw = Stopwatch.StartNew();
                    // OrgMemb chooses the organisation save path over the bulk path; either one
                    // returns the inserted member product info ids, which are joined into the log
                    // entry.
                    if (OrgMemb)
                    {
                        Ins_MemberProductInfoids = SaveMembership_Org();
                        sw.Stop();
                        _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:SaveMembership_Org-" + string.Join(",", Ins_MemberProductInfoids) ?? "", guid = _guid });
                    }
                    else
                    {
                        Ins_MemberProductInfoids = SaveMembership_Bulk();
                        sw.Stop();
                        _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:SaveMembership_Bulk-" + string.Join(",", Ins_MemberProductInfoids) ?? "", guid = _guid });
                    }
                    sw = Stopwatch.StartNew();
                    // The bill is saved after the memberships, and Ins_BillingId is then passed to
                    // every later step and log entry.
                    Ins_BillingId = SaveBill();
                    sw.Stop();
                    _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:SaveBill-" + Ins_BillingId, guid = _guid });
                    sw = Stopwatch.StartNew();
                    setFreeMembership();
                    sw.Stop();
                    _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:setFreeMembership-" + Ins_BillingId, guid = _guid });
                    sw = Stopwatch.StartNew();
                    FreeMembership(Convert.ToString(Ins_BillingId));
                    sw.Stop();
                    _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:FreeMembership-" + Ins_BillingId, guid = _guid });
                    sw = Stopwatch.StartNew();
                    Ins_AdditionalPayments = SaveAdditionalPayment();
                    sw.Stop();
                    _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:SaveAdditionalPayment-" + Ins_BillingId, guid = _guid });
                    sw = Stopwatch.StartNew();
                    SaveBillLink_Value_Bulk();
                    sw.Stop();
                    _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:SaveBillLink_Value_Bulk-" + Ins_BillingId, guid = _guid });
                    sw = Stopwatch.StartNew();
                    // Ins_ReceiptId is read later by InsertUpdateBillTransaction.
                    Ins_ReceiptId = SaveReceipt();
                    sw.Stop();
                    _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:SaveReceipt-" + Ins_BillingId, guid = _guid });
                    // Tender total recorded with the bill transaction, with amounts rounded to
                    // posdecimal places.
                    decimal Tottaltenderamt;
                    Tottaltenderamt = 0;
                    // With BillingAmt "1080.456", Additionalpaymentamt "100.2" and posdecimal 2:
                    // when removeAddAdditionalpaymentamt is set, 1080.46 - 100.20 = 980.26 and the
                    // line below adds 100.20 back, giving 1080.46. When it is not set, the total
                    // is 1080.46 + 100.20 = 1180.66.
                    if (removeAddAdditionalpaymentamt)
                        Tottaltenderamt = Math.Round(Convert.ToDecimal(BillingAmt), posdecimal) -
                        Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal);
                    else
                        Tottaltenderamt = Math.Round(Convert.ToDecimal(BillingAmt), posdecimal);
                    // A null or empty Additionalpaymentamt adds 0 here.
                    Tottaltenderamt = Tottaltenderamt + (Convert.ToDecimal(string.IsNullOrEmpty(Additionalpaymentamt) ? "0" :
                    Convert.ToString(Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal))));
                    sw = Stopwatch.StartNew();
                    SavePayment();
                    sw.Stop();
                    _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:SavePayment-" + Ins_BillingId, guid = _guid });
                    sw = Stopwatch.StartNew();
                    SaveReceiptAdditionalPayment();
                    sw.Stop();
                    _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:SaveReceiptAdditionalPayment-" + Ins_BillingId, guid = _guid });
                    sw = Stopwatch.StartNew();
                    SavePDCDetails();
                    sw.Stop();
                    _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:SavePDCDetails-" + Ins_BillingId, guid = _guid });
                    // Comments are saved only when Balance is above zero.
                    if (Balance > 0)
                    {
                        sw = Stopwatch.StartNew();
                        SaveComments();
                        sw.Stop();
                        _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:SaveComments-" + Ins_BillingId, guid = _guid });
                    }
                    sw = Stopwatch.StartNew();
                    Savetaxes();
                    sw.Stop();
                    _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:Savetaxes-" + Ins_BillingId, guid = _guid });
                    // The bill transaction is recorded only when isrefundenable is set. The bill
                    // id is passed in two positions together with the receipt id, the tender
                    // total, the type "savepurchaserevbill" and the status "billed".
                    if (isrefundenable)
                    {
                        sw = Stopwatch.StartNew();
                        BillingBLL.InsertUpdateBillTransaction(tran, Ins_BillingId, Ins_ReceiptId, Ins_BillingId, "", Tottaltenderamt, "savepurchaserevbill", Tenantid, "", "billed", "");
                        sw.Stop();
                        _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:InsertUpdateBillTransaction-" + Ins_BillingId, guid = _guid });
                    }
                    sw = Stopwatch.StartNew();
                    Common.UpdateMemberBillingInfoAll(tran, Memberid, Ins_BillingId, Tenantid, BillAtId, BillForId, offerbilltype);
                    sw.Stop();
                    _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:UpdateMemberBillingInfoAll-" + Ins_BillingId, guid = _guid });
                    sw = Stopwatch.StartNew();
                    // Overlapping memberships are updated on the same transaction once the bill
                    // exists.
                    UpdateOverlappingMembership(tran);
                    sw.Stop();
                    _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:UpdateOverlappingMembership-" + Ins_BillingId, guid = _guid });
                    // An agreement link is written only when agreements are enabled, the first
                    // membership's package id is non-blank after trimming, and it converts to a
                    // positive integer. A null package id becomes "" through Convert.ToString and
                    // is skipped.
                    if (isagreementenabled)
                    {
                        if (Convert.ToString(EntMemberships[0].Mepi_packageId).Trim() != string.Empty)
                        {
                            int agreementid = Convert.ToInt32(EntMemberships[0].Mepi_packageId);
                            int newagreement = Convert.ToInt32((EntMemberships[0].newagreement));
                            if (agreementid > 0)
                            {
                                sw = Stopwatch.StartNew();
                                Common.FunUpdateBillingAgreement(tran, Ins_BillingId, agreementid, Tenantid, Memberid, newagreement, Userid);
                                sw.Stop();
                                _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:FunUpdateBillingAgreement-" + Ins_BillingId, guid = _guid });
                            }
                        }
                    }
                    // A contract group is written only when group data was supplied.
                    if (EntGroupMembersForContract != null)
                    {
                        Int32 cnt = 0;
                        sw = Stopwatch.StartNew();
                        cnt = purchase.CheckDuplicateContractGroupName(Tenantid, EntGroupMembersForContract.GroupNameForContract);
                        sw.Stop();
                        _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:CheckDuplicateContractGroupName-" + Ins_BillingId, guid = _guid });
                        // The count of existing groups with this name decides a suffix. For
                        // example, "Gold" with 2 matches becomes "Gold3". The renamed value is
                        // written back onto EntGroupMembersForContract.
                        if (cnt > 0)
                        {
                            EntGroupMembersForContract.GroupNameForContract = EntGroupMembersForContract.GroupNameForContract + (cnt + 1);
                        }
                        sw = Stopwatch.StartNew();
                        Common.UpdateGroupInfoContract(tran, Ins_BillingId, EntGroupMembersForContract.GroupNameForContract, EntGroupMembersForContract.GroupGuidForContract, EntGroupMembersForContract.MemberIDsForContract
                            , EntGroupMembersForContract.ContractID, Memberid, Userid, EntGroupMembersForContract.JSON, Tenantid, MemberContractId);
                        sw.Stop();
                        _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:UpdateGroupInfoContract-" + Ins_BillingId, guid = _guid });
                    }
                    if (EntContractData != null)
                    {
                        // Only a group guid different from the empty string links the member's
                        // contract data to a contract group.
                        if (EntContractData.contractgroupguid != "")
                        {
                            sw = Stopwatch.StartNew();
                            Common.UpdateContractDatainContractGroup_Member(tran, Ins_BillingId, EntContractData.contractgroupguid, Memberid, MemberContractId);
                            sw.Stop();
                            _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:UpdateContractDatainContractGroup_Member-" + Ins_BillingId, guid = _guid });
                        }
                    }
                    sw = Stopwatch.StartNew();
                    // Member status is refreshed after all billing and contract rows are in place.
                    Common.FunUpdateMemberStatus(Memberid, tran);
                    sw.Stop();
                    _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:FunUpdateMemberStatus-" + Ins_BillingId, guid = _guid });
                    sw = Stopwatch.StartNew();
                    // Issues the key fob if the feature is on and the member has none yet; see
                    // savekeyfobs.
                    savekeyfobs(Memberid, ac_CardNo, Tenantid, Userid, createdByName, CurrentDateTime, ac_authgroupid, PinNo, tran);
                    sw.Stop();
                    _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:savekeyfobs-" + Ins_BillingId, guid = _guid });

                    if (Balance > 0)
                    {
                        // Err_msg still holds the follow-up validation result from the start of
                        // the method.
                        if (Err_msg == "")
                        {
                            sw = Stopwatch.StartNew();
                            SaveComments();
                            sw.Stop();
                            _logtime.Add(new LogTime() { time = sw.ElapsedMilliseconds, functionname = "newpurchase:SaveComments-" + Ins_BillingId, guid = _guid });
                        }
                    }
                    // Reached only when every save step above returned without throwing.
                    Cre_status = true;
                }
            }
            catch (Exception ex)
            {
                // The message is kept in ErrorObject for the caller before the exception is
                // rethrown.
                Cre_status = false;
                ErrorObject.Add(ex.Message);
                throw ex;
            }
            return Cre_status;
        }

        /// <summary>
        /// Saves a point-of-sale bill with no membership records. It checks the purchase date
        /// against the enquiry date, validates the bill and receipt, and then saves bill,
        /// additional payment, receipt, bill transaction, payment, cheque details, taxes and
        /// comments. It then updates the member and records outward stock. Returns true only when
        /// the save block ran and SaveOutwardStock left its message empty.
        /// </summary>
        public bool CreatePOSBill()
        {
            bool Cre_status = false;

            try
            {
                SetGlobalParameters();
                // DateTime.Compare above zero means Enquirydate is later than the purchase date.
                // The error quotes the enquiry date as for example "05-Mar-2024", and the
                // non-empty ErrorObject then skips the save block.
                if (DateTime.Compare(Enquirydate, Convert.ToDateTime(Purchasedate)) > 0)
                {
                    ErrorObject.Add("Purchase date cannot be earlier than Enquiry date " + Enquirydate.ToString("dd-MMM-yyyy"));
                    Cre_status = true;
                }
                ValidateBilling();
                ValidateReceipt();

                if (ErrorObject.Count == 0)
                {
                    Ins_BillingId = SaveBill();
                    Ins_AdditionalPayments = SaveAdditionalPayment();
                    Ins_ReceiptId = SaveReceipt();
                    decimal Tottaltenderamt;
                    Tottaltenderamt = 0;
                    // Here the tender total is only the rounded additional payment amount. For
                    // example, "25.678" with posdecimal 2 gives 25.68, and a null or empty value
                    // gives 0.
                    Tottaltenderamt = Convert.ToDecimal(string.IsNullOrEmpty(Additionalpaymentamt) ? "0" :
                    Convert.ToString(Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal)));
                    // Unlike the membership path, the bill transaction is always recorded here,
                    // before SavePayment runs.
                    BillingBLL.InsertUpdateBillTransaction(tran, Ins_BillingId, Ins_ReceiptId, Ins_BillingId, "", Tottaltenderamt, "savepurchaserevbill", Tenantid, "", "billed", "");
                    SavePayment();
                    SaveReceiptAdditionalPayment();
                    SavePDCDetails();
                    Savetaxes();
                    if (Balance > 0)
                    {
                        SaveComments();
                    }
                    Common.UpdateMemberBillingInfoAll(tran, Memberid, Ins_BillingId, Tenantid, BillAtId, BillForId, offerbilltype);
                    Common.FunUpdateMemberStatus(Memberid, tran);
                    savekeyfobs(Memberid, ac_CardNo, Tenantid, Userid, createdByName, CurrentDateTime, ac_authgroupid, PinNo, tran);
                    string message = "";
                    // SaveOutwardStock reports a problem by filling message; an empty message
                    // counts as success.
                    SaveOutwardStock(ref message);
                    if (string.IsNullOrEmpty(message))
                    {
                        Cre_status = true;
                    }
                    else
                    {
                        Cre_status = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Cre_status = false;
                ErrorObject.Add(ex.Message);
                throw ex;
            }
            return Cre_status;
        }

        /// <summary>
        /// Issues a key fob to a member when iskeyfobactive is true. It exits early if
        /// checkkeyfobexistformember already returns a row for the member. Otherwise it stores the
        /// card number, auth group and PIN through Proc_CardNo_Update_1. If checkkeyfobavailability
        /// then finds stock for that fob number, it books one outward stock row and tags the
        /// member's key fob stock records with the fob number. Database errors are rethrown.
        /// </summary>
        private void savekeyfobs(Int32 memberid, string keyfobno, Int32 tenantid, Int32 createdBy, string createdByName, DateTime createdDate,
            string ac_authgroupid, string PinNo, MySqlTransaction tran)
        {
            try
            {
                if (this.iskeyfobactive == true)
                {
                    DataTable DtStock = new DataTable();
                    // Any row returned means the member already has a key fob, so nothing is
                    // changed.
                    DtStock = SqlHelper.ExecuteDataset(tran, "checkkeyfobexistformember", tenantid, memberid).Tables[0];
                    if (DtStock.Rows.Count > 0)
                    {
                        return;
                    }
                    #region UAC
                    int ivret = 0;
                    MySqlParameter[] parameters = new MySqlParameter[8]; // input  value
                    // Empty or null strings are sent as DBNull. The old card number is always
                    // DBNull, since this path only assigns a new card.
                    parameters[0] = new MySqlParameter("par_NewCardNo", !string.IsNullOrEmpty(keyfobno) ? keyfobno : (object)DBNull.Value);
                    parameters[1] = new MySqlParameter("par_OldCardNo", DBNull.Value); // input  value
                    // Convert.ToString of an int or DateTime is never empty, so these parameters
                    // always carry their values.
                    parameters[2] = new MySqlParameter("par_MemberId", string.IsNullOrEmpty(Convert.ToString(memberid)) ? (object)DBNull.Value : memberid);
                    parameters[3] = new MySqlParameter("par_TenantId", string.IsNullOrEmpty(Convert.ToString(tenantid)) ? (object)DBNull.Value : Convert.ToInt32(tenantid));
                    parameters[4] = new MySqlParameter("par_UpdatedBy", string.IsNullOrEmpty(Convert.ToString(createdBy)) ? (object)DBNull.Value : Convert.ToInt32(createdBy));
                    parameters[5] = new MySqlParameter("par_CurrentDate", string.IsNullOrEmpty(Convert.ToString(Convert.ToDateTime(createdDate))) ? (object)DBNull.Value :
                        Convert.ToDateTime(createdDate));
                    parameters[6] = new MySqlParameter("par_authgroupid", !string.IsNullOrEmpty(Convert.ToString(ac_authgroupid)) ? ac_authgroupid : (object)DBNull.Value);
                    parameters[7] = new MySqlParameter("par_PinNo", !string.IsNullOrEmpty(Convert.ToString(PinNo)) ? PinNo : (object)DBNull.Value);
                    ivret = Convert.ToInt32(SqlHelper.ExecuteScalar(tran,
                        "Proc_CardNo_Update_1",
                        parameters));

                    DataTable ioRecordDtl = new DataTable();

                    MySqlParameter[] parameters1 = new MySqlParameter[2];
                    parameters1[0] = new MySqlParameter("@tenantid", tenantid);
                    parameters1[1] = new MySqlParameter("@keyfob", keyfobno);
                    // Looks up stock for this fob number in the tenant. Its first row supplies the
                    // StockId of the outward record.
                    ioRecordDtl = SqlHelper.ExecuteDataset(tran, "checkkeyfobavailability", parameters1).Tables[0];
                    #endregion
                    if (ioRecordDtl.Rows.Count > 0)
                    {

                        // One-row stock movement table. OutwardStock_Insert serializes it to JSON,
                        // so these column names become the property names the procedure receives.
                        DataTable Dt = new DataTable();
                        Dt.Columns.Add("MemberId", Type.GetType("System.Int32"));
                        Dt.Columns.Add("CenterId", Type.GetType("System.Int32"));
                        Dt.Columns.Add("RecordType", Type.GetType("System.String"));
                        Dt.Columns.Add("GroupRecord", Type.GetType("System.String"));
                        Dt.Columns.Add("MemberProductInfoId", Type.GetType("System.Int32"));
                        Dt.Columns.Add("StockId", Type.GetType("System.Int32"));
                        Dt.Columns.Add("StockStatus", Type.GetType("System.Boolean"));
                        Dt.Columns.Add("AssignedStock", Type.GetType("System.Decimal"));
                        Dt.Columns.Add("GivenStock", Type.GetType("System.Decimal"));
                        Dt.Columns.Add("ReturnStock", Type.GetType("System.Decimal"));
                        Dt.Columns.Add("CreatedBy", Type.GetType("System.Int32"));
                        Dt.Columns.Add("CreatedByName", Type.GetType("System.String"));
                        Dt.Columns.Add("CreatedDate", Type.GetType("System.DateTimeOffset"));
                        Dt.Columns.Add("MemberRecordType", Type.GetType("System.String"));
                        Dt.Columns.Add("LotNo", Type.GetType("System.String"));
                        Dt.Columns.Add("SubLotNo", Type.GetType("System.String"));
                        Dt.Columns.Add("MfgDate", Type.GetType("System.DateTime"));
                        Dt.Columns.Add("MfgBy", Type.GetType("System.String"));
                        Dt.Columns.Add("ExpDate", Type.GetType("System.String"));
                        Dt.Columns.Add("GroupId", Type.GetType("System.Int32"));
                        Dt.Columns.Add("BarcodeNo", Type.GetType("System.String"));
                        Dt.Columns.Add("EntryType", Type.GetType("System.String"));
                        DataRow dr = null;

                        dr = Dt.NewRow();
                        Guid objGroupRecord = new Guid();
                        string StrGroupRecord = objGroupRecord.ToString();
                        dr["MemberId"] = memberid;
                        dr["CenterId"] = tenantid;
                        dr["RecordType"] = "Outward";
                        dr["GroupRecord"] = StrGroupRecord;
                        dr["MemberProductInfoId"] = 0;
                        dr["StockId"] = ioRecordDtl.Rows[0]["stockid"];
                        dr["StockStatus"] = true;
                        dr["AssignedStock"] = 0;
                        // One unit given and none assigned or returned.
                        dr["GivenStock"] = 1;
                        dr["ReturnStock"] = 0d;
                        dr["CreatedBy"] = createdBy;
                        dr["CreatedByName"] = createdByName;
                        // Round-trips createdDate through its string form into a DateTimeOffset,
                        // which DateTimeOffset.Parse treats as local time when the string carries
                        // no offset.
                        dr["CreatedDate"] = DateTimeOffset.Parse(Convert.ToString(createdDate));
                        dr["MemberRecordType"] = "Purchase";
                        dr["LotNo"] = "";
                        dr["SubLotNo"] = "";
                        // The MfgDate string is converted by the DateTime column. ExpDate is a
                        // string column and keeps the text as it is.
                        dr["MfgDate"] = "1900-01-01 00:00:00.000";
                        dr["MfgBy"] = "0";
                        dr["ExpDate"] = "1900-01-01 00:00:00.000";
                        dr["GroupId"] = DBNull.Value;
                        dr["BarcodeNo"] = DBNull.Value;
                        dr["EntryType"] = DBNull.Value;

                        Dt.Rows.Add(dr);
                        string strmessage = "";
                        bool flag = OutwardStock_Insert(Dt, ref strmessage, tran);
                        MySqlParameter[] parameterss = new MySqlParameter[] {
                        new MySqlParameter("@keyfobno", keyfobno),
                        new MySqlParameter("@memberid", memberid),
                        new MySqlParameter("@tenantid", tenantid),
                    };
                        // Writes the fob number into the comments of every outward "Key fobs"
                        // stock row for this member and center, not only the row just inserted.
                        string query = "Update Stock_Record_Details set comments = @keyfobno where memberid = @memberid and stockname = 'Key fobs' " +
                            "and recordtype = 'Outward' and centerid = @tenantid";
                        SqlHelper.ExecuteNonQuery(tran, CommandType.Text, query, parameterss);
                    }

                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Sends a stock table to Proc_OutwardStock_Insert_New as one JSON parameter. Newtonsoft
        /// serializes a DataTable as an array of row objects. Returns true only when the
        /// procedure's scalar result converts to a number above zero. An empty table sets message
        /// and returns false. A thrown exception is caught, leaves message unchanged and also
        /// returns false.
        /// </summary>
        private static bool OutwardStock_Insert(DataTable dt, ref string message, MySqlTransaction tran)
        {
            bool iReturn = false;
            int ivret = 0;
            SqlCommand cmd = new SqlCommand();
            try
            {
                if (dt.Rows.Count > 0)
                {
                    string jsonstring = JsonConvert.SerializeObject(dt);
                    // input  value
                    MySqlParameter[] parameters = new MySqlParameter[] {
                new MySqlParameter("@p_tvpMemberStockDetails", jsonstring)
                };

                    ivret = Convert.ToInt32(SqlHelper.ExecuteScalar(tran,
                        "Proc_OutwardStock_Insert_New",
                        parameters));
                    if (ivret > 0)
                    {
                        iReturn = true;
                    }
                }
                else
                {
                    message = "Please provide required information.";
                }
            }
            catch (Exception)
            {
            }
            return iReturn;
        }
        /// <summary>
        /// Records a payment against an existing bill: it validates and saves the receipt, payment
        /// and additional receipt payment, then updates member billing info and status. Unlike the
        /// bill path, the follow-up check runs after the receipt is saved. A failing check adds its
        /// comma-restored text to ErrorObject and skips comments, but the method still returns
        /// true.
        /// </summary>
        public bool CreateMembershipReceipt()
        {
            bool Cre_status = false;

            try
            {
                SetGlobalParameters();
                ValidateReceipt();
                if (ErrorObject.Count == 0)
                {
                    Ins_ReceiptId = SaveReceipt();
                    SavePayment();
                    SaveReceiptAdditionalPayment();
                    if (Balance > 0)
                    {

                        string err = validateFollowupData();

                        if (err == "")
                        {
                            SaveComments();
                        }
                        else
                        {
                            err = err.Replace("@$$@", ",");
                            ErrorObject.Add(err);

                        }
                    }
                    // No bill is created here, so Ins_BillingId must already hold the bill that
                    // this receipt belongs to.
                    Common.UpdateMemberBillingInfoAll(tran, Memberid, Ins_BillingId, Tenantid, BillAtId, BillForId, offerbilltype);
                    Common.FunUpdateMemberStatus(Memberid, tran);
                    Cre_status = true;
                }
            }
            catch (Exception Ex)
            {
                Cre_status = false;
                ErrorObject.Add(Ex.Message);
                throw Ex;
            }
            return Cre_status;
        }

        /// <summary>
        /// Calls proc_update_gym_membercommon_balance with the member id as the common id, plus the
        /// tenant, transaction type and amount. It runs on the instance field `tran` (this.tran).
        /// The returned status stays 0.
        /// </summary>
        public Int32 Update_gym_membercommon_balance(MySqlTransaction tran, string tenantid, string memberid, string trantype, double amount)
        {
            Int32 status = 0;
            try
            {
                MySqlParameter[] param = {
                    new MySqlParameter("@meco_commonid", memberid) ,
                    new MySqlParameter("@tenantid", tenantid) ,
                    new MySqlParameter("@tran_type", trantype) ,
                    new MySqlParameter("@amount", amount)
                    };
                SqlHelper.ExecuteNonQuery(this.tran, "proc_update_gym_membercommon_balance", param);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            return status;
        }

        /// <summary>
        /// Opens a new transaction from DataProvider and stores it in the shared `tran` field,
        /// replacing any transaction the instance held. It reads active tenants (status 1) for
        /// Tenantid and Companyid with a null name filter and commits. The first result table is
        /// returned. On error the transaction is disposed and the exception rethrown.
        /// </summary>
        public DataTable GetTenant()
        {
            DataTable dt = new DataTable();
            MySqlParameter[] _params = new MySqlParameter[4];
            try
            {
                tran = DataProvider.GetTransaction();
                _params[0] = new MySqlParameter("@tent_tenantID", Tenantid);
                _params[1] = new MySqlParameter("@tent_Name", null);
                _params[2] = new MySqlParameter("@tent_CompanyId", Companyid);
                _params[3] = new MySqlParameter("@tent_status", 1);

                dt = SqlHelper.ExecuteDataset(tran, "gym_Tenant_GetAll", _params).Tables[0];
                tran.Commit();
            }
            catch (Exception ex)
            {
                if (tran != null)
                {
                    tran.Dispose();
                }
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Opens its own transaction in the shared `tran` field, runs
        /// Proc_RecurringBilling_Member_GetAll with the day count, tenant and contract, and
        /// commits. It returns the first result table. The finally block disposes the transaction
        /// on both success and failure.
        /// </summary>
        public DataTable RecurringBillingMembers(int days, int TenantId, int ContractId)
        {
            DataTable dt;
            MySqlParameter[] _params = new MySqlParameter[3];
            try
            {

                tran = DataProvider.GetTransaction();
                _params[0] = new MySqlParameter("@Days", days);
                _params[1] = new MySqlParameter("@TenantId", TenantId);
                _params[2] = new MySqlParameter("@ContractId", ContractId);

                dt = SqlHelper.ExecuteDataset(tran, "Proc_RecurringBilling_Member_GetAll", _params).Tables[0];
                tran.Commit();
                return dt;


            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                if (tran != null)
                {
                    tran.Dispose();
                }
            }
        }

        /// <summary>
        /// Same transaction pattern as RecurringBillingMembers, but it returns the whole DataSet
        /// from Proc_FreezedContractPayment_Member_GetAll, so the caller can read every result
        /// table.
        /// </summary>
        public DataSet FreezeContract_Payment(int TenantId, int ContractId)
        {
            DataSet ds;
            MySqlParameter[] _params = new MySqlParameter[2];
            try
            {

                tran = DataProvider.GetTransaction();
                _params[0] = new MySqlParameter("@TenantId", TenantId);
                _params[1] = new MySqlParameter("@ContractId", ContractId);

                ds = SqlHelper.ExecuteDataset(tran, "Proc_FreezedContractPayment_Member_GetAll", _params);

                tran.Commit();
                return ds;


            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                if (tran != null)
                {
                    tran.Dispose();
                }
            }
        }

    }
}
