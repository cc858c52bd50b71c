/*
 * Checks a billing request, saves contract and follow-up rows, and turns DataTable rows into the
 * membership and additional-payment arrays that the checks read. Every check appends its message
 * to the shared ErrorObject list and carries on rather than stopping at the first problem, so the
 * caller decides from the list's count whether to go on. The save methods run stored procedures on
 * this.tran, so their rows commit or roll back with the rest of the billing. SetMemberShipData and
 * SetAdditionalPaymentData replace EntMemberships and EntAdditionalPayments. For a non-POS bill
 * EntMemberships must be filled before ValidateBillingForWorkFlow or ValidateMembership runs,
 * because both read its Length.
 */
#region NameSpace

using System;
using System.Web;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using System.Web.Script.Serialization;
using System.IO.Compression;
using System.Collections;


using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;

using Razorpay.Api;
using System.Security.Cryptography;

#endregion

namespace PRITANIX
{
    public partial class ClsMemberBilling
    {
        #region Contract Save with date and next installment date

        /// <summary>
        /// Runs the full set of workflow checks in a fixed order and returns ErrorObject itself. It
        /// returns the live list, not a copy, so messages added before the call are still in it. An
        /// empty list means the bill may be saved.
        /// </summary>
        public List<string> ValidateBillingForWorkFlow()
        {
            try
            {
                // Contract checks run only when a contract object is attached and its id is
                // positive; a bill without a contract skips the whole block.
                if (EntContractData != null)
                {
                    if (EntContractData.Contractid > 0)
                    {
                        if (EntContractData.BillingcycleDate.ToString() == "")
                        {
                            ErrorObject.Add("Contract billing cycle date required.");
                        }
                        if (EntContractData.Contractid == 0)
                        {
                            ErrorObject.Add("Contract id required.");
                        }
                        if (EntContractData.TotalOccurance == 0)
                        {
                            ErrorObject.Add("Total occurrance of contract required.");
                        }
                        if (EntContractData.ContractPrice == "")
                        {
                            ErrorObject.Add("Contract price required.");
                        }
                        if (EntContractData.ContractStartDate.ToString() == "")
                        {
                            ErrorObject.Add("Contract Start Date required.");
                        }
                        if (EntContractData.ContractEndDate.ToString() == "")
                        {
                            ErrorObject.Add("Contract End Date required.");
                        }
                        if (EntContractData.ProductType == "")
                        {
                            ErrorObject.Add("Product Type required.");

                        }
                    }
                }
                // Each date is formatted to dd-MMM-yyyy and parsed back, which drops the time of
                // day, so the difference counts whole calendar days. Example: a purchase date
                // three days after the current date gives 3, and with xDaysBackdatedEntry "2" the
                // message is added. Convert.ToInt32 throws if xDaysBackdatedEntry is not numeric.
                if ((Convert.ToDateTime(Purchasedate.ToString("dd-MMM-yyyy")) - Convert.ToDateTime(CurrentDateTime.ToString("dd-MMM-yyyy"))).TotalDays > Convert.ToInt32(xDaysBackdatedEntry))
                {
                    ErrorObject.Add("Purchase date cannot be greater than " + xDaysBackdatedEntry + " days allowed for back dated entry.");
                }
                // POS bills carry no products, so the product checks below are skipped for them;
                // the bill type is compared in lower case.
                if (BillType.ToLower() != "pos")
                {
                    if (EntMemberships.Length == 0)
                    {
                        ErrorObject.Add("Please select the Products.");
                    }
                }
                if (BillType.ToLower() != "pos")
                {
                    // When a session owner is required, each product whose mepi_column25 is empty
                    // or "0" gets its own message naming that product, so two such products give
                    // two messages.
                    if (SessionOwnerReq)
                    {
                        for (int i = 0; i <= EntMemberships.Length - 1; i++)
                        {
                            if (string.IsNullOrEmpty(EntMemberships[i].mepi_column25) || EntMemberships[i].mepi_column25 == "0")
                            {
                                ErrorObject.Add("Please select session owner for product : " + EntMemberships[i].ProductName);
                            }
                        }
                    }
                }
                // DateTime.Compare returns a positive value when the enquiry date is later than
                // the purchase date. The date is appended to the message without a separating
                // space.
                if (DateTime.Compare(Enquirydate, Convert.ToDateTime(Purchasedate)) > 0)
                {
                    ErrorObject.Add("Purchase date cannot be earlier than Enquiry date" + Enquirydate.ToString("dd-MMM-yyyy"));
                }
                bool result = false;
                if (BillType.ToLower() != "pos")
                {
                    // Overlap processing runs only for non-POS bills, since POS bills have no
                    // memberships to compare.
                    Process_OverlappingProducts(ref result);
                }
                // Information.IsDate is true when the value can be converted to a date.
                if (!Information.IsDate(Purchasedate))
                {
                    ErrorObject.Add("Please enter Bill date in dd-MMM-yyyy format");
                }
                // A member id of 0 means no member was picked.
                if (string.IsNullOrEmpty(Convert.ToString(Memberid)) || Memberid == 0)
                {
                    ErrorObject.Add("Member needs to be Selected first.");
                }
                // Both helpers report through ErrorObject. Their bool results are not read here,
                // so the list alone carries their outcome.
                CheckifSessionisClosed();
                RequiredAdditionalPayment();
                if (ExternalBillingReq)
                {
                    if (string.IsNullOrEmpty(ExternalBillno))
                    {
                        ErrorObject.Add("please provide external bill no.");
                    }
                }
                if (ExternalReceiptReq)
                {
                    if (string.IsNullOrEmpty(ExternalReceiptno))
                    {
                        ErrorObject.Add("please provide external receipt no.");
                    }
                }
                // Follow-up details are checked only while part of the amount is still unpaid.
                if (Balance > 0)
                {
                    // validateFollowupData returns all its messages in one string, joined by
                    // "@$$@". Splitting with RemoveEmptyEntries turns an empty return into no
                    // messages and drops empty pieces between separators.
                    string ValidateErrors = validateFollowupData();
                    string[] AllValidateErrors = ValidateErrors.Split(new string[] { "@$$@" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string s in AllValidateErrors)
                    {
                        ErrorObject.Add(s);
                    }
                }
            }
            catch (Exception ex) { throw ex; }

            return ErrorObject;
        }


        /// <summary>
        /// Inserts or updates a contract through Proc_MemberContract_Insert and returns the scalar
        /// the procedure gives back as the contract id.
        /// </summary>
        public int SaveContract()
        {
            try
            {
                // The array length must match the 24 parameters filled below. An unfilled slot
                // would stay null inside the array handed to SqlHelper.
                MySqlParameter[] param = new MySqlParameter[24];

                param[0] = new MySqlParameter("@Contractid", EntContractData.Contractid);
                param[1] = new MySqlParameter("@Tenantid", Tenantid);
                param[2] = new MySqlParameter("@ProductId", EntContractData.ProductId);
                param[3] = new MySqlParameter("@MemberId", Memberid);
                param[4] = new MySqlParameter("@Status", EntContractData.Status);
                param[5] = new MySqlParameter("@TotalOccurance", EntContractData.TotalOccurance);
                param[6] = new MySqlParameter("@CommittedOccurance", EntContractData.CommittedOccurance);
                param[7] = new MySqlParameter("@ContractPrice", EntContractData.ContractPrice);
                param[8] = new MySqlParameter("@AfterContractOption", EntContractData.AfterContractOption);
                param[9] = new MySqlParameter("@RenewalContractId", EntContractData.RenewalContractId);
                param[10] = new MySqlParameter("@AdjusementType", EntContractData.AdjusementType);
                param[11] = new MySqlParameter("@AdjustPriceOption", EntContractData.AdjustPriceOption);
                param[12] = new MySqlParameter("@AdjustPriceValue", EntContractData.AdjustPriceValue);
                param[13] = new MySqlParameter("@ContractStartDate", EntContractData.ContractStartDate);
                param[14] = new MySqlParameter("@ContractEndDate", EntContractData.ContractEndDate);
                param[15] = new MySqlParameter("@TerminateOnline", EntContractData.TerminateOnline);
                param[16] = new MySqlParameter("@CreatedBy", Userid);
                // Created and updated stamps both take CurrentDateTime as a string that includes
                // the time, so on this call they hold the same value.
                param[17] = new MySqlParameter("@CreatedDate", CurrentDateTime.ToString("dd-MMM-yyyy HH:mm:ss"));
                param[18] = new MySqlParameter("@UpdatedBy", Userid);
                param[19] = new MySqlParameter("@UpdatedDate", CurrentDateTime.ToString("dd-MMM-yyyy HH:mm:ss"));
                param[20] = new MySqlParameter("@Member_TokenId", EntContractData.Member_TokenId);
                param[21] = new MySqlParameter("@ProductType", EntContractData.ProductType);
                param[22] = new MySqlParameter("@MasterContractId", EntContractData.MasterContractId);
                param[23] = new MySqlParameter("@RenewalMasterContractId", EntContractData.RenewalMasterContractId);

                // Runs on this.tran so the contract row joins the billing transaction.
                // Convert.ToInt32 turns a null scalar into 0, which takes the failure branch
                // below.
                int result = Convert.ToInt32(SqlHelper.ExecuteScalar(this.tran, "Proc_MemberContract_Insert", param));
                // MemberContractId is stored before the check, so it holds the returned value even
                // when that value is 0 or negative.
                this.MemberContractId = result;
                if (result <= 0)
                { ErrorObject.Add("Unable to save Contract."); }
                return result;
            }
            catch (Exception) { throw; }
        }


        /// <summary>
        /// Saves a contract through Proc_MemberContract_Insert_New with start, end and next
        /// instalment dates. The first result row gives the new contract id, the minimum instalment
        /// number and the percentage-of-days setting.
        /// </summary>
        public int SaveContract_New()
        {
            DataTable dt;
            int result = 0;
            try
            {
                MySqlParameter[] param = new MySqlParameter[8];

                param[0] = new MySqlParameter("@Contractid", EntContractData.Contractid);
                param[1] = new MySqlParameter("@MemberId", Memberid);
                param[2] = new MySqlParameter("@ContractStartDate", EntContractData.ContractStartDate);
                param[3] = new MySqlParameter("@ContractEndDate", EntContractData.ContractEndDate);
                param[4] = new MySqlParameter("@CreatedBy", Userid);
                param[5] = new MySqlParameter("@CreatedDate", CurrentDateTime.ToString("dd-MMM-yyyy HH:mm:ss"));
                param[6] = new MySqlParameter("@Member_TokenId", EntContractData.Member_TokenId);
                param[7] = new MySqlParameter("@NextInstallmentDate", EntContractData.NextInstallmentDate);


                dt = SqlHelper.ExecuteDataset(this.tran, "Proc_MemberContract_Insert_New", param).Tables[0];
                // An empty result adds a message and returns 0. MemberContractId and the two
                // instalment fields then keep their earlier values.
                if (dt.Rows.Count == 0)
                { ErrorObject.Add("Unable to save Contract."); }
                else
                {
                    // The same column feeds both MemberContractId and the return value, so callers
                    // may use either.
                    MemberContractId = Convert.ToInt32(dt.Rows[0]["MemberContractId"]);
                    MinimumInstallmentToBeDeposited = Convert.ToInt32(dt.Rows[0]["Min_Installment_No"]);
                    PercentageOf_Days_ForInstallment = Convert.ToString(dt.Rows[0]["PercentageOf_Days_ForInstallment"]);
                    result = Convert.ToInt32(dt.Rows[0]["MemberContractId"]);
                }


            }
            catch (Exception) { throw; }
            return result;
        }


        #endregion

        /// <summary>
        /// Writes one follow-up record for the current member inside this.tran. A failure is
        /// reported through ErrorObject, not by an exception.
        /// </summary>
        public void SaveComments()
        {
            MySqlParameter[] paramcomments = new MySqlParameter[19];
            try
            {

                // "auto" is replaced in EntFollowupData itself by the assignee id the helper looks
                // up. Later reads of assignto see the id, not "auto".
                if (EntFollowupData.assignto == "auto")
                {
                    EntFollowupData.assignto = Convert.ToString(ClsHelper.FunGetAutoAssigneeID_Followup(Tenantid, EntFollowupData.followuptype, Memberid));
                }
                paramcomments[0] = new MySqlParameter("@memberid", Memberid);

                // The member type is fixed to "member". The export source and record status are
                // sent as DBNull.
                paramcomments[1] = new MySqlParameter("@membertype", "member");
                paramcomments[2] = new MySqlParameter("@exportedfrom", DBNull.Value);
                paramcomments[3] = new MySqlParameter("@followuptype", EntFollowupData.followuptype);
                paramcomments[4] = new MySqlParameter("@followupstatus", EntFollowupData.followupstatus);
                paramcomments[5] = new MySqlParameter("@callresponse", EntFollowupData.callresponse);
                paramcomments[6] = new MySqlParameter("@callcomments", EntFollowupData.callcomments);
                paramcomments[7] = new MySqlParameter("@callconvertibility", EntFollowupData.callconvertibility);
                paramcomments[8] = new MySqlParameter("@followupdate", Convert.ToDateTime(EntFollowupData.followupdate));
                paramcomments[9] = new MySqlParameter("@nextfollowupdate", Convert.ToDateTime(EntFollowupData.nextfollowupdate));

                paramcomments[10] = new MySqlParameter("@recordstatus", DBNull.Value);
                paramcomments[11] = new MySqlParameter("@createddate", CurrentDateTime.ToString("dd-MMM-yyyy HH:mm:ss"));
                paramcomments[12] = new MySqlParameter("@createdby", Userid);
                paramcomments[13] = new MySqlParameter("@tenantId", Tenantid);
                // Empty expected date and amount strings become null before they are passed, so
                // nothing is sent for a blank form field.
                paramcomments[14] = new MySqlParameter("@expecteddate", (string.IsNullOrEmpty(EntFollowupData.expecteddate) ? null : EntFollowupData.expecteddate));
                paramcomments[15] = new MySqlParameter("@exepectedamt", (string.IsNullOrEmpty(EntFollowupData.expectedamt) ? null : EntFollowupData.expectedamt));
                paramcomments[16] = new MySqlParameter("@Clubid", null);
                paramcomments[17] = new MySqlParameter("@Contacttype", EntFollowupData.contacttype);
                paramcomments[18] = new MySqlParameter("@AssignTo", EntFollowupData.assignto);
                // A result of 0 or less adds a message and lets execution continue, so the caller
                // must check ErrorObject before committing.
                int result = Convert.ToInt32(SqlHelper.ExecuteScalar(this.tran, "proc_insert_gym_followup_forcomments", paramcomments));
                if (result <= 0)
                { ErrorObject.Add("Unable to save Followup"); }
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// Runs a subset of the workflow checks and returns true when the membership is invalid. It
        /// has no POS exemption, so EntMemberships must not be null.
        /// </summary>
        public bool ValidateMembership()
        {
            bool result = false;

            if ((Convert.ToDateTime(Purchasedate.ToString("dd-MMM-yyyy")) - Convert.ToDateTime(CurrentDateTime.ToString("dd-MMM-yyyy"))).TotalDays > Convert.ToInt32(xDaysBackdatedEntry))
            {
                ErrorObject.Add("Purchase date cannot be greater than " + xDaysBackdatedEntry + " days allowed for back dated entry.");
                result = true;
            }

            if (EntMemberships.Length == 0)
            {
                ErrorObject.Add("Please select the Products.");
                result = true;
            }
            if (SessionOwnerReq)
            {
                for (int i = 0; i <= EntMemberships.Length - 1; i++)
                {
                    if (string.IsNullOrEmpty(EntMemberships[i].mepi_column25) || EntMemberships[i].mepi_column25 == "0")
                    {
                        ErrorObject.Add("Please select session owner for product : " + EntMemberships[i].ProductName);
                        result = true;
                    }
                }
            }
            if (DateTime.Compare(Enquirydate, Convert.ToDateTime(Purchasedate)) > 0)
            {
                ErrorObject.Add("Purchase date cannot be earlier than Enquiry date" + Enquirydate.ToString("dd-MMM-yyyy"));
                result = true;
            }
            // Any message already in ErrorObject, including ones added before this call, makes the
            // result true.
            if (ErrorObject.Count > 0)
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// Checks the bill date, the member, closed accounting periods, compulsory additional
        /// payments and the external bill number, adding one message per failed check.
        /// </summary>
        private void ValidateBilling()
        {
            if (!Information.IsDate(Purchasedate))
            {
                ErrorObject.Add("Please enter Bill date in dd-MMM-yyyy format");
            }
            if (string.IsNullOrEmpty(Convert.ToString(Memberid)) || Memberid == 0)
            {
                ErrorObject.Add("Member needs to be Selected first.");
            }
            CheckifSessionisClosed();
            RequiredAdditionalPayment();
            if (ExternalBillingReq)
            {
                if (string.IsNullOrEmpty(ExternalBillno))
                {
                    ErrorObject.Add("Please provide External Bill no.");
                }
            }
        }


        /// <summary>
        /// Requires an external receipt number only when the ExternalReceiptReq setting is on.
        /// </summary>
        public void ValidateReceipt()
        {
            if (ExternalReceiptReq)
            {
                if (string.IsNullOrEmpty(ExternalReceiptno))
                {
                    ErrorObject.Add("Please provide external Receipt no.");
                }
            }
        }
        /// <summary>
        /// Adds the message from CheckBaseMemberShipAvailable when it is not empty. result is never
        /// changed, so this method always returns false and callers must read ErrorObject instead.
        /// </summary>
        public bool ValidateBaseMemberShipAvailable(int Memberid, int tenantid, string productids)
        {
            bool result = false;
            string ErrorMsg = CheckBaseMemberShipAvailable(Memberid, tenantid, productids);
            if (!String.IsNullOrEmpty(ErrorMsg))
            {
                ErrorObject.Add(ErrorMsg);
            }
            return result;
        }

        /// <summary>
        /// Finds the closing period that holds the purchase date and returns true, after adding a
        /// message, when that period is marked closed.
        /// </summary>
        public bool CheckifSessionisClosed()
        {
            bool result = false;
            // The helper returns the period as "from~~to". Splitting on "~~" gives temp[0] and
            // temp[1]. A string without the separator leaves one element, and temp[1] then throws
            // IndexOutOfRangeException.
            String daterange = getDateRange_forbillclosing(Purchasedate.ToString("dd-MMM-yyyy"));

            String[] temp = daterange.Split(new[] { "~~" }, StringSplitOptions.None);
            MySqlParameter[] paramSession = new MySqlParameter[3];
            paramSession[0] = new MySqlParameter("@brcp_tenantid", Tenantid);
            paramSession[1] = new MySqlParameter("@brcp_fromdate", Convert.ToDateTime(temp[0]));
            paramSession[2] = new MySqlParameter("@brcp_todate", Convert.ToDateTime(temp[1]));



            DataTable result_checkifexist = new DataTable();
            result_checkifexist = MemberCommonDAL.mstBillReceiptClosingPeriod_checkifexist(paramSession);

            // No matching period, a null status or a true status all count as open. Only an
            // explicit false status blocks entry.
            if (result_checkifexist.Rows.Count > 0)
            {
                if (result_checkifexist.Rows[0]["brcp_status"].Equals(DBNull.Value) == false)
                {
                    if (Convert.ToBoolean(result_checkifexist.Rows[0]["brcp_status"]) == false)
                    {
                        ErrorObject.Add("The accounts has been closed for the period from " + temp[0] + " to " + temp[1] + ".Therefore no entry will be possible.");
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Makes sure every additional payment named in the comma-separated hidcompulsoryfield is
        /// on the bill, and lists the missing ones in one message. The return value stays false;
        /// the outcome is reported through ErrorObject.
        /// </summary>
        private bool RequiredAdditionalPayment()
        {
            bool result = false;
            JavaScriptSerializer js = new JavaScriptSerializer();
            Hashtable dic = new Hashtable();


            // Empty pieces, such as those from a trailing comma, are skipped below. Names are
            // stored exactly as split, without trimming. A name that appears twice makes
            // Hashtable.Add throw ArgumentException.
            string[] arr = hidcompulsoryfield.Split(new string[] { "," }, StringSplitOptions.None);

            foreach (string str in arr)
            {

                if (!string.IsNullOrEmpty(str))
                {
                    dic.Add(str, "");
                }
            }

            if (EntAdditionalPayments != null)
            {
                if (EntAdditionalPayments.Length != 0)
                {
                    string addName = "";
                    foreach (ClsAdditionalPaymentData item in EntAdditionalPayments)
                    {
                        string serviceOwner = item.adpy_ServiceOwner;
                        // Each payment whose service owner is "0" adds its own message, so three
                        // such payments give three identical messages.
                        if (serviceOwner == "0")
                        {
                            ErrorObject.Add("Please select service owner");
                        }

                        // Payment names are trimmed before lookup, so a payment named " Locker "
                        // still satisfies a required "Locker". A required name written with spaces
                        // around it is never matched.
                        addName = item.adpy_Name;
                        if (dic.ContainsKey(addName.Trim()))
                        {
                            dic.Remove(addName.Trim());
                        }

                    }
                    // Whatever remains in dic was required but not added. Example:
                    // hidcompulsoryfield "Locker,Towel" with only a Locker payment gives: Please
                    // add these additional payments : "Towel".
                    if (dic.Count > 0)
                    {
                        string addNames = string.Empty;
                        // Hashtable key order is not defined, so missing names may be listed in
                        // any order.
                        ICollection collection = dic.Keys;
                        foreach (string k in collection)
                        {
                            if (string.IsNullOrEmpty(addNames))
                            {
                                // JavaScriptSerializer wraps each name in double quotes and
                                // escapes special characters.
                                addNames = js.Serialize(k);
                            }
                            else
                            {
                                addNames = addNames + "," + js.Serialize(k);
                            }
                        }
                        ErrorObject.Add("Please add these additional payments : " + addNames);
                    }
                }
            }
            else
            {
                // Only a null array reaches this branch. An empty array skips all checks above,
                // and here the raw comma list is shown unquoted.
                if (!string.IsNullOrEmpty(hidcompulsoryfield))
                {
                    ErrorObject.Add("Please add these additional payments : " + hidcompulsoryfield);
                }
            }

            return result;
        }


        /// <summary>
        /// Builds one membership entry per row of dt, working out expiry dates, status and a group
        /// GUID, then replaces EntMemberships with the new array.
        /// </summary>
        public void SetMemberShipData(DataTable dt)
        {
            string prevguid = "";
            string currentguid = "";
            ClsMembershipData[] _EntMemberships = new ClsMembershipData[dt.Rows.Count];

            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                #region GUID
                // A new GUID starts whenever membership_uniqueid differs from the previous row's.
                // Only adjacent rows with the same id share a GUID; the same id further down gets
                // a fresh one.
                if (prevguid != Convert.ToString(dt.Rows[i]["membership_uniqueid"]))
                {
                    currentguid = Guid.NewGuid().ToString();
                }
                #endregion

                _EntMemberships[i] = new ClsMembershipData();
                _EntMemberships[i].Productid = dt.Rows[i]["Prod_ProductId"].ToString();
                _EntMemberships[i].ProductName = dt.Rows[i]["productselected"].ToString();
                _EntMemberships[i].Actdate = dt.Rows[i]["PurchaseDate"].ToString();
                _EntMemberships[i].Validdays = dt.Rows[i]["Prod_ValidDays"].ToString();
                // An empty or "1" valid-days value expires on the activation day. Otherwise expiry
                // is activation plus the valid days minus one, so 30 valid days end on the 30th
                // day counting the activation day.
                if (String.IsNullOrEmpty(_EntMemberships[i].Validdays.Trim()) || _EntMemberships[i].Validdays.Trim() == "1")
                {
                    _EntMemberships[i].Expdate = _EntMemberships[i].Actdate;
                }
                else
                {
                    _EntMemberships[i].Expdate = Convert.ToDateTime(_EntMemberships[i].Actdate).AddDays(Convert.ToDouble(_EntMemberships[i].Validdays)).AddDays(-1).ToString("dd-MMM-yyyy");
                }
                _EntMemberships[i].Producttype = dt.Rows[i]["Prod_Type"].ToString();
                _EntMemberships[i].Rowid = dt.Rows[i]["Prod_ProductId"].ToString();

                string strProduct_ValidDays = dt.Rows[i]["Prod_ValidDays"].ToString();
                // The activation date is taken from Purchasedate, not from the row.
                string strMepi_ActivationDate = Purchasedate.ToString();

                _EntMemberships[i].Mepi_tenantId = Convert.ToString(Tenantid);
                _EntMemberships[i].Mepi_ProductID = dt.Rows[i]["prod_ProductID"].ToString();
                _EntMemberships[i].Mepi_packageId = dt.Rows[i]["packageId"].ToString();
                _EntMemberships[i].Mepi_CampaignID = dt.Rows[i]["CampaignID"].ToString();
                // Breaking this rule throws instead of adding to ErrorObject, which ends filling
                // before EntMemberships is replaced.
                if (Convert.ToDateTime(strMepi_ActivationDate) < Convert.ToDateTime(Purchasedate).AddDays(Convert.ToInt32(-Activationearlierthenpurchasedate)))
                {
                    throw new Exception("Activation date cannot be earlier than " + Convert.ToDateTime(Purchasedate).AddDays(Convert.ToInt32(-Activationearlierthenpurchasedate)).ToString("dd-MMM-yyyy"));
                }
                _EntMemberships[i].mepi_MemberId = Convert.ToString(Memberid);
                _EntMemberships[i].Mepi_ProductTypeInfo = null;
                _EntMemberships[i].Mepi_GroupTypeId = MembershipType;
                _EntMemberships[i].Mepi_GroupGuid = null;
                _EntMemberships[i].Mepi_BaseCost = dt.Rows[i]["Prod_BaseCost"].ToString();
                _EntMemberships[i].Mepi_DiscountAmount = "";
                _EntMemberships[i].Mepi_DiscountPercent = "";
                _EntMemberships[i].Mepi_ActualAmount = dt.Rows[i]["Prod_BaseCost"].ToString();
                // Takes the freeze status when Mpd is "0" and balance is at least minbal, except
                // when balance is exactly 0; every other case is notconfirmed. Example: Mpd "0",
                // minbal 0, balance 0 gives notconfirmed, and balance 100 gives freeze.
                if (Mpd == "0" & balance >= minbal)
                {
                    _EntMemberships[i].Mepi_Status = Convert.ToString(Convert.ToInt32(AttributeProductMapping.enmMemberShipStatus.freeze));
                    if (balance == 0)
                    {
                        _EntMemberships[i].Mepi_Status = Convert.ToString(Convert.ToInt32(AttributeProductMapping.enmMemberShipStatus.notconfirmed));
                    }
                }
                else
                {
                    _EntMemberships[i].Mepi_Status = Convert.ToString(Convert.ToInt32(AttributeProductMapping.enmMemberShipStatus.notconfirmed));
                }
                _EntMemberships[i].Mepi_ActivationDate = strMepi_ActivationDate;
                // Same expiry rule as Expdate above, so Mepi_ExpiryDate and Expdate always match.
                if (String.IsNullOrEmpty(_EntMemberships[i].Validdays.Trim()) || _EntMemberships[i].Validdays.Trim() == "1")
                {
                    _EntMemberships[i].Mepi_ExpiryDate = _EntMemberships[i].Actdate;
                }
                else
                {
                    _EntMemberships[i].Mepi_ExpiryDate = Convert.ToDateTime(_EntMemberships[i].Actdate).AddDays(Convert.ToDouble(_EntMemberships[i].Validdays)).AddDays(-1).ToString("dd-MMM-yyyy");
                }
                _EntMemberships[i].Mepi_Comments = dt.Rows[i]["membership_comments"].ToString();
                _EntMemberships[i].Mepi_CreatedBy = Convert.ToString(Userid);
                _EntMemberships[i].Mepi_CreatedDate = CurrentDateTime.ToString("dd-MMM-yyyy");
                _EntMemberships[i].Mepi_MemberProductType = "purchase";
                _EntMemberships[i].Mepi_BalanceAmount = null;
                _EntMemberships[i].Mepi_GroupPaymentId = Groupid;
                _EntMemberships[i].Mepi_packageDiscount = dt.Rows[i]["Mepi_PackageDiscount"].ToString();
                _EntMemberships[i].Mepi_campaignDiscount = dt.Rows[i]["Mepi_CampaignDiscount"].ToString();
                _EntMemberships[i].Mepi_userdiscount = dt.Rows[i]["Mepi_UserDiscount"].ToString();
                _EntMemberships[i].Mepi_groupdiscount = null;
                _EntMemberships[i].Mepi_Max_Freezing_day = dt.Rows[i]["prod_Max_Freezing_Day"].ToString();
                _EntMemberships[i].Mepi_Min_Freezing_day = dt.Rows[i]["prod_Min_Freezing_Day"].ToString();
                _EntMemberships[i].Mepi_Transferable = dt.Rows[i]["prod_Transferable"].ToString();
                _EntMemberships[i].Mepi_ProdValidDays = strProduct_ValidDays;
                _EntMemberships[i].Mepi_ProdUsableDays = dt.Rows[i]["Prod_UsableDays"].ToString();
                _EntMemberships[i].Mepi_NoOfSession = dt.Rows[i]["Prod_Sessions"].ToString();
                _EntMemberships[i].Mepi_ProdType = dt.Rows[i]["Prod_Type"].ToString();
                // ClientRep fills mepi_column25, the value the session-owner checks read.
                _EntMemberships[i].mepi_column25 = dt.Rows[i]["ClientRep"].ToString();
                // prevguid is updated after the GUID is assigned, so the next row compares against
                // this row's unique id.
                _EntMemberships[i].Mepi_GUID = currentguid;
                prevguid = dt.Rows[i]["membership_uniqueid"].ToString();
            }
            // The array is assigned only after the loop finishes, so an exception leaves the
            // previous EntMemberships in place.
            EntMemberships = _EntMemberships;
        }
        /// <summary>
        /// Copies each row of dt into a new additional-payment entry and replaces
        /// EntAdditionalPayments, which RequiredAdditionalPayment later checks.
        /// </summary>
        public void SetAdditionalPaymentData(DataTable dt)
        {
            ClsAdditionalPaymentData[] _EntAdditionalPayments = new ClsAdditionalPaymentData[dt.Rows.Count];
            if (dt.Rows.Count > 0)
            {
                // The prepaid flag is true only when the table has exactly one row and that row is
                // "Prepaid Deposit Amount". With no rows the flag keeps its previous value.
                IsPrepaidDepostAmount = dt.Rows[0]["adpy_name"].ToString() == "Prepaid Deposit Amount" && dt.Rows.Count == 1;
            }
            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                _EntAdditionalPayments[i] = new ClsAdditionalPaymentData();
                _EntAdditionalPayments[i].adpy_Name = dt.Rows[i]["adpy_name"].ToString();
                _EntAdditionalPayments[i].adpy_Type = dt.Rows[i]["adpy_type"].ToString();
                _EntAdditionalPayments[i].adpy_comuteType = dt.Rows[i]["adpy_comutetype"].ToString();
                _EntAdditionalPayments[i].adpy_comuteAmount = dt.Rows[i]["adpy_comuteamount"].ToString();
                _EntAdditionalPayments[i].adpy_multiplicity = dt.Rows[i]["adpy_multiplicity"].ToString();
                _EntAdditionalPayments[i].adpy_status = dt.Rows[i]["adpy_status"].ToString();
                _EntAdditionalPayments[i].adpy_MemberProductGroupID = dt.Rows[i]["adpy_memberproductgroupid"].ToString();
                _EntAdditionalPayments[i].adpy_description = dt.Rows[i]["adpy_description"].ToString();
                _EntAdditionalPayments[i].adpy_ServiceOwner = dt.Rows[i]["adpy_serviceowner"].ToString();
                _EntAdditionalPayments[i].adpy_RateServices = dt.Rows[i]["adpy_rateservices"].ToString();
                _EntAdditionalPayments[i].adpy_Comments = dt.Rows[i]["adpy_comments"].ToString();
                _EntAdditionalPayments[i].adpy_discount = dt.Rows[i]["adpy_discount"].ToString();
                // "yes" in any letter case marks a payment as recurring; every other value,
                // including empty, gives false.
                _EntAdditionalPayments[i].IsRecurring = dt.Rows[i]["IsRecurring"].ToString().ToLower() == "yes" ? true : false;
            }
            EntAdditionalPayments = _EntAdditionalPayments;
        }
    }
}
