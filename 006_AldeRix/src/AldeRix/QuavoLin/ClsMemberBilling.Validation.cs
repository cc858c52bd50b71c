/*
 * Validates member billing input and saves contracts and follow-up comments through stored
 * procedures, as one part of the partial class ClsMemberBilling. The set methods turn DataTable
 * rows into the EntMemberships and EntAdditionalPayments arrays. The validators read those arrays
 * along with class state such as Purchasedate, CurrentDateTime and the requirement flags. Most
 * validators append messages to the shared ErrorObject list instead of throwing, so callers check
 * that list afterwards. The save methods run on the shared tran transaction, record failures in
 * ErrorObject, and the contract saves also set MemberContractId for later steps.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using Ionic.Zlib;
using Microsoft.ApplicationBlocks.Data;
using System.Transactions;
using AldeRix.CylaRio;
using FFDataLayer;
using AldeRix.VelneVik;
using PRITANIX;
using AldeRix.QuavoLin;
using System.Web.Util;

namespace AldeRix.QuavoLin
{
    public partial class ClsMemberBilling
    {
        /// <summary>
        /// Runs the contract, date, product, session owner, member, closing period, additional
        /// payment, external number and follow-up checks in one pass. It returns ErrorObject
        /// itself, so messages added earlier by other methods are returned too, and an empty list
        /// means every check passed.
        /// </summary>
        public List<string> ValidateBillingForWorkFlow()
        {
            try
            {
                // Contract fields are checked only when contract data exists and has a positive
                // id, so a new bill without a contract skips this whole block.
                if(EntContractData != null)
                {
                    if(EntContractData.Contractid > 0)
                    {
                        if(EntContractData.BillingcycleDate.ToString() == "")
                        {
                            ErrorObject.Add("Contract billing cycle date required.");

                        }
                        if (EntContractData.Contractid == 0)
                        {
                            ErrorObject.Add("Contract id required.");

                        }
                        if(EntContractData.TotalOccurance == 0)
                        {
                            ErrorObject.Add("Total occurrance of contract required.");

                        }
                        if(EntContractData.ContractPrice == "")
                        {
                            ErrorObject.Add("Contract price required.");

                        }

                        if(EntContractData.ContractStartDate.ToString()== "")
                        {
                            ErrorObject.Add("Contract Start Date required.");

                        }

                        if(EntContractData.ContractEndDate.ToString() == "")
                        {
                            ErrorObject.Add("Contract End Date required.");

                        }

                        if(EntContractData.ProductType == "")
                        {
                            ErrorObject.Add("Product Type required.");

                        }

                    }

                }

                // Both dates are formatted to day precision and parsed back, so the time of day is
                // dropped. The difference is purchase date minus current date. For example, a
                // purchase five days after today with xDaysBackdatedEntry of 3 gives 5 > 3 and
                // adds the message.
                if ((Convert.ToDateTime(Purchasedate.ToString("dd-MMM-yyyy")) - Convert.ToDateTime(CurrentDateTime.ToString("dd-MMM-yyyy"))).TotalDays > Convert.ToInt32(xDaysBackdatedEntry))
                {
                    ErrorObject.Add("Purchase date cannot be greater than " + xDaysBackdatedEntry + " days allowed for back dated entry.");
                }
                // POS bills skip the product check, so a POS bill with no memberships can still
                // pass.
                if (BillType.ToLower() != "pos")
                {
                    if (EntMemberships.Length == 0)
                    {
                        ErrorObject.Add("Please select the Products.");
                    }
                }

                if (BillType.ToLower() != "pos")
                {
                    // mepi_column25 holds the session owner id, which SetMemberShipData fills from
                    // the ClientRep column. Each product whose value is empty or "0" gets its own
                    // message naming that product.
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

                // Compare returns a positive value when Enquirydate is later than the purchase
                // date, so only a purchase before the enquiry is reported.
                if (DateTime.Compare(Enquirydate, Convert.ToDateTime(Purchasedate)) > 0)
                {
                    ErrorObject.Add("Purchase date cannot be earlier than Enquiry date" + Enquirydate.ToString("dd-MMM-yyyy"));
                }

                if (!Microsoft.VisualBasic.Information.IsDate(Purchasedate))
                {
                    ErrorObject.Add("Please enter Bill date in dd-MMM-yyyy format");
                }
                // The | operator evaluates both sides. Memberid converted to string is empty only
                // when it is null, so in practice the zero test decides this check.
                if (string.IsNullOrEmpty(Convert.ToString(Memberid)) | Memberid == 0)
                {
                    ErrorObject.Add("Member needs to be Selected first.");
                }
                // Both calls are made only for the messages they add to ErrorObject; their
                // returned flags are ignored here.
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
                // Follow-up data is checked only when an amount is still owed.
                // validateFollowupData returns one string with messages joined by "@$$@".
                // Splitting with RemoveEmptyEntries drops blank pieces, so an empty result adds
                // nothing.
                if (Balance > 0)
                {
                    String errMsg = validateFollowupData();
                    String[] errMsgArr = errMsg.Split(new string[] { "@$$@" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (String em in errMsgArr)
                    {
                        ErrorObject.Add(em);
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ErrorObject;
        }

        #region SAVEMETHODS
        /// <summary>
        /// Inserts a contract with all its pricing, renewal and adjustment fields inside the shared
        /// transaction. The scalar the procedure returns is taken as the new id.
        /// </summary>
        public int SaveContract()
        {
            try
            {
                int saveID;
                // The array size must match the 24 parameters filled below; an unfilled slot would
                // be passed as null to the helper.
                MySqlParameter[] _parameters = new MySqlParameter[24];
                _parameters[0] = new MySqlParameter("@Contractid", EntContractData.Contractid);
                _parameters[1] = new MySqlParameter("@Tenantid", Tenantid);
                _parameters[2] = new MySqlParameter("@ProductId", EntContractData.ProductId);
                _parameters[3] = new MySqlParameter("@MemberId", Memberid);
                _parameters[4] = new MySqlParameter("@Status", EntContractData.Status);
                _parameters[5] = new MySqlParameter("@TotalOccurance", EntContractData.TotalOccurance);
                _parameters[6] = new MySqlParameter("@CommittedOccurance", EntContractData.CommittedOccurance);
                _parameters[7] = new MySqlParameter("@ContractPrice", EntContractData.ContractPrice);
                _parameters[8] = new MySqlParameter("@AfterContractOption", EntContractData.AfterContractOption);
                _parameters[9] = new MySqlParameter("@RenewalContractId", EntContractData.RenewalContractId);
                _parameters[10] = new MySqlParameter("@AdjusementType", EntContractData.AdjusementType);
                _parameters[11] = new MySqlParameter("@AdjustPriceOption", EntContractData.AdjustPriceOption);
                _parameters[12] = new MySqlParameter("@AdjustPriceValue", EntContractData.AdjustPriceValue);
                _parameters[13] = new MySqlParameter("@ContractStartDate", EntContractData.ContractStartDate);
                _parameters[14] = new MySqlParameter("@ContractEndDate", EntContractData.ContractEndDate);
                _parameters[15] = new MySqlParameter("@TerminateOnline", EntContractData.TerminateOnline);
                _parameters[16] = new MySqlParameter("@CreatedBy", Userid);
                // Created and updated stamps are sent as formatted strings built from the same
                // CurrentDateTime, so both carry the same second.
                _parameters[17] = new MySqlParameter("@CreatedDate", CurrentDateTime.ToString("dd-MMM-yyyy HH:mm:ss"));
                _parameters[18] = new MySqlParameter("@UpdatedBy", Userid);
                _parameters[19] = new MySqlParameter("@UpdatedDate", CurrentDateTime.ToString("dd-MMM-yyyy HH:mm:ss"));
                _parameters[20] = new MySqlParameter("@Member_TokenId", EntContractData.Member_TokenId);
                _parameters[21] = new MySqlParameter("@ProductType", EntContractData.ProductType);
                _parameters[22] = new MySqlParameter("@MasterContractId", EntContractData.MasterContractId);
                _parameters[23] = new MySqlParameter("@RenewalMasterContractId", EntContractData.RenewalMasterContractId);

                saveID = Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(tran, "Proc_MemberContract_Insert", _parameters));

                // MemberContractId is assigned before the success check, so a failed insert leaves
                // it at zero or a negative value rather than an earlier id.
                MemberContractId = saveID;
                if (!(saveID > 0))
                    ErrorObject.Add("Unable to save Contract.");

                return saveID;
            }
            catch (Exception)
            {
                throw;

            }
        }

        /// <summary>
        /// A shorter contract insert that reads back a result row instead of a scalar. Besides the
        /// new contract id, it loads the minimum installment count and the installment day
        /// percentage into class state for later steps.
        /// </summary>
        public int SaveContract_New()
        {
            try
            {
                int saveID = 0;
                MySqlParameter[] _parameters = new MySqlParameter[8];
                _parameters[0] = new MySqlParameter("@Contractid", EntContractData.Contractid);
                _parameters[1] = new MySqlParameter("@MemberId", Memberid);
                _parameters[2] = new MySqlParameter("@ContractStartDate", EntContractData.ContractStartDate);
                _parameters[3] = new MySqlParameter("@ContractEndDate", EntContractData.ContractEndDate);
                _parameters[4] = new MySqlParameter("@CreatedBy", Userid);
                _parameters[5] = new MySqlParameter("@CreatedDate", CurrentDateTime.ToString("dd-MMM-yyyy HH:mm:ss"));
                _parameters[6] = new MySqlParameter("@Member_TokenId", EntContractData.Member_TokenId);
                _parameters[7] = new MySqlParameter("@NextInstallmentDate", EntContractData.NextInstallmentDate);

                // Only the first table of the returned dataset is read, and only its first row is
                // used.
                var data = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(tran, "Proc_MemberContract_Insert_New", _parameters).Tables[0];

                // With no rows, saveID stays 0 and the installment fields keep their previous
                // values.
                if (data.Rows.Count ==0)
                    ErrorObject.Add("Unable to save Contract.");
                else
                {
                    MemberContractId = Convert.ToInt32(data.Rows[0]["MemberContractId"]);
                    MinimumInstallmentToBeDeposited = Convert.ToInt32(data.Rows[0]["Min_Installment_No"]);
                    PercentageOf_Days_ForInstallment = Convert.ToString(data.Rows[0]["PercentageOf_Days_ForInstallment"]);
                    saveID = Convert.ToInt32(data.Rows[0]["MemberContractId"]);
                }
                    
                return saveID;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Inserts a follow-up comment for the member in the shared transaction and adds an error
        /// when the procedure returns no positive id.
        /// </summary>
        public void SaveComments()
        {
            try
            {
                int saveID;
                MySqlParameter[] _parameters = new MySqlParameter[19];
                // An assignee of "auto" is resolved to a real assignee id before saving.
                // EntFollowupData itself is overwritten, so callers see the resolved value
                // afterwards.
                if (EntFollowupData.assignto == "auto")
                {
                    EntFollowupData.assignto = Convert.ToString(global::QuavoLin.ClsHelper.FunGetAutoAssigneeID_Followup(Tenantid, EntFollowupData.followuptype, Memberid));
                }
                _parameters[0] = new MySqlParameter("@memberid", Memberid);
                _parameters[1] = new MySqlParameter("@membertype", "member");
                _parameters[2] = new MySqlParameter("@exportedfrom", System.DBNull.Value);
                _parameters[3] = new MySqlParameter("@followuptype", EntFollowupData.followuptype);
                _parameters[4] = new MySqlParameter("@followupstatus", EntFollowupData.followupstatus);
                _parameters[5] = new MySqlParameter("@callresponse", EntFollowupData.callresponse);
                _parameters[6] = new MySqlParameter("@callcomments", EntFollowupData.callcomments);
                _parameters[7] = new MySqlParameter("@callconvertibility", EntFollowupData.callconvertibility);
                // Convert.ToDateTime throws on text it cannot parse, and that exception is
                // rethrown to the caller. An empty follow-up date therefore fails here rather than
                // being stored as null.
                _parameters[8] = new MySqlParameter("@followupdate", Convert.ToDateTime(EntFollowupData.followupdate));
                _parameters[9] = new MySqlParameter("@nextfollowupdate", Convert.ToDateTime(EntFollowupData.nextfollowupdate));
                _parameters[10] = new MySqlParameter("@recordstatus", System.DBNull.Value);
                _parameters[11] = new MySqlParameter("@createddate", CurrentDateTime.ToString("dd-MMM-yyyy HH:mm:ss"));
                _parameters[12] = new MySqlParameter("@createdby", Userid);
                _parameters[13] = new MySqlParameter("@tenantId", Tenantid);
                // Empty expected date and amount values are sent as null instead of empty strings.
                _parameters[14] = new MySqlParameter("@expecteddate", (string.IsNullOrEmpty(EntFollowupData.expecteddate) ? null : EntFollowupData.expecteddate));
                _parameters[15] = new MySqlParameter("@exepectedamt", (string.IsNullOrEmpty(EntFollowupData.expectedamt) ? null : EntFollowupData.expectedamt));
                _parameters[16] = new MySqlParameter("@Clubid", null);
                _parameters[17] = new MySqlParameter("@Contacttype", EntFollowupData.contacttype);
                _parameters[18] = new MySqlParameter("@AssignTo", EntFollowupData.assignto);

                saveID = Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(tran, "proc_insert_gym_followup_forcomments", _parameters));

                if (!(saveID > 0))
                    ErrorObject.Add("Unable to save Followup");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion SAVEMETHODS

        #region VALIDATION

        /// <summary>
        /// Checks the date limit, that products are selected, the session owners and the enquiry
        /// date order. Despite its name, isValid is set to true when a problem is found. The final
        /// test also makes it true when ErrorObject already held messages from earlier calls.
        /// </summary>
        public bool ValidateMembership()
        {
            bool isValid = false;

            if ((Convert.ToDateTime(Purchasedate.ToString("dd-MMM-yyyy")) - Convert.ToDateTime(CurrentDateTime.ToString("dd-MMM-yyyy"))).TotalDays > Convert.ToInt32(xDaysBackdatedEntry))
            {
                ErrorObject.Add("Purchase date cannot be greater than " + xDaysBackdatedEntry + " days allowed for back dated entry.");
                isValid = true;
            }

            // Unlike the workflow check, this applies to every bill type, POS included.
            if (EntMemberships.Length == 0)
            {
                ErrorObject.Add("Please select the Products.");
                isValid = true;
            }

            if (SessionOwnerReq)
            {
                for (int i = 0; i <= EntMemberships.Length - 1; i++)
                {
                    if (string.IsNullOrEmpty(EntMemberships[i].mepi_column25) || EntMemberships[i].mepi_column25 == "0")
                    {
                        ErrorObject.Add("Please select session owner for product : " + EntMemberships[i].ProductName);
                        isValid = true;
                    }
                }
            }

            if (DateTime.Compare(Enquirydate, Convert.ToDateTime(Purchasedate)) > 0)
            {
                ErrorObject.Add("Purchase date cannot be earlier than Enquiry date" + Enquirydate.ToString("dd-MMM-yyyy"));
                isValid = true;
            }

            if (ErrorObject.Count > 0)
                isValid = true;

            return isValid;
        }

        /// <summary>
        /// Checks the bill date format, member selection, closing period, compulsory additional
        /// payments and external bill number, adding messages to ErrorObject.
        /// </summary>
        private bool ValidateBilling()
        {
            bool isValid = true;

            if (!Microsoft.VisualBasic.Information.IsDate(Purchasedate))
            {
                ErrorObject.Add("Please enter Bill date in dd-MMM-yyyy format");
                isValid = true;
            }

            if (string.IsNullOrEmpty(Convert.ToString(Memberid)) | Memberid == 0)
            {
                ErrorObject.Add("Member needs to be Selected first.");
                isValid = true;
            }
            // This runs the closing period query and adds its message itself; the if only takes up
            // the returned flag.
            if (CheckifSessionisClosed())
                isValid = true;
            if (RequiredAdditionalPayment())
                isValid = true;
            if (ExternalBillingReq)
            {
                if (string.IsNullOrEmpty(ExternalBillno))
                {
                    ErrorObject.Add("Please provide External Bill no.");
                    isValid = true;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Adds a message when an external receipt number is required but missing. Callers must
        /// read ErrorObject for the outcome; the returned flag is left at false.
        /// </summary>
        public bool ValidateReceipt()
        {
            bool isValid = false;

            if (ExternalReceiptReq)
            {
                if (string.IsNullOrEmpty(ExternalReceiptno))
                {
                    ErrorObject.Add("Please provide external Receipt no.");
                }
            }
            return isValid;
        }

        /// <summary>
        /// The Memberid parameter hides the class field of the same name, so the passed value is
        /// the one sent to CheckBaseMemberShipAvailable. Any non-empty text it returns is added to
        /// ErrorObject as one message.
        /// </summary>
        public bool ValidateBaseMemberShipAvailable(int Memberid, int tenantid, string productids)
        {
            bool isValid = false;

            string err = CheckBaseMemberShipAvailable(Memberid, tenantid, productids);

            if (!string.IsNullOrEmpty(err))
                ErrorObject.Add(err);

            return isValid;
        }
        /// <summary>
        /// Asks for the accounting period that contains the purchase date. It returns true and adds
        /// a message when that period is marked closed.
        /// </summary>
        public bool CheckifSessionisClosed()
        {
            var isValid = false;
            string datarange = getDateRange_forbillclosing(Purchasedate.ToString("dd-MMM-yyyy"));
            // The range string must hold a from and a to date separated by "~~". Without the
            // separator, reading the second part throws IndexOutOfRangeException.
            string[] arrstring = datarange.Split(new string[] { "~~" }, StringSplitOptions.None);

            MySqlParameter[] _parameters = {
                      new MySqlParameter("@brcp_tenantid", Tenantid),
                      new MySqlParameter("@brcp_fromdate", Convert.ToDateTime(arrstring[0])),
                      new MySqlParameter("@brcp_todate", Convert.ToDateTime(arrstring[1]))
                  };
            DataTable dt = new DataTable();

            dt = MemberCommonDAL.mstBillReceiptClosingPeriod_checkifexist(_parameters);
            // No matching row, or a null brcp_status, counts as open. Only an explicit false
            // status blocks the entry.
            if (dt.Rows.Count > 0)
            {
                if (!dt.Rows[0]["brcp_status"].Equals(DBNull.Value))
                {
                    if (!Convert.ToBoolean(dt.Rows[0]["brcp_status"]))
                    {
                        ErrorObject.Add("The accounts has been closed for the period from " + arrstring[0] + " to " + arrstring[1] + ".Therefore no entry will be possible.");
                        isValid = true;
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Checks that each additional payment has a service owner and that every name listed in
        /// hidcompulsoryfield appears among the payments. Messages go to ErrorObject, and the
        /// returned flag stays false.
        /// </summary>
        private bool RequiredAdditionalPayment()
        {
            bool isValid = false;
            JavaScriptSerializer js = new JavaScriptSerializer();
            Hashtable compulsory = new Hashtable();
            // hidcompulsoryfield is a comma-separated list of compulsory payment names, and empty
            // pieces are skipped. Hashtable.Add throws ArgumentException if the same name appears
            // twice.
            string[] valuesArray = hidcompulsoryfield.Split(',');
            foreach (string value in valuesArray)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Stored keys are not trimmed, while payment names are trimmed before the
                    // lookup below. So "Locker, Towel" keeps " Towel" with a leading space, and
                    // that entry can never be matched.
                    compulsory.Add(value, "");
                }
            }

            if (EntAdditionalPayments != null)
            {
                if (EntAdditionalPayments.Length > 0)
                {
                    string ii = "";

                    foreach (ClsAdditionalPaymentData entAdditionalpaymentdata in EntAdditionalPayments)
                    {
                        var servOwner = entAdditionalpaymentdata.adpy_ServiceOwner;
                        if (servOwner == "0")
                        {
                            ErrorObject.Add("Please select service owner");
                        }

                        ii = entAdditionalpaymentdata.adpy_Name;
                        // Each compulsory name found among the payments is removed, so whatever is
                        // left over is missing. For example, "Locker,Towel" with only a Locker
                        // payment leaves Towel.
                        if (compulsory.ContainsKey(ii.Trim()))
                        {
                            compulsory.Remove(ii.Trim());
                        }
                    }
                    if ((compulsory.Count > 0))
                    {
                        string ss = string.Empty;
                        foreach (string d in compulsory.Keys)
                        {
                            if (string.IsNullOrEmpty(ss))
                            {
                                // Each missing name is JSON-serialized, which wraps it in quotes.
                                // The Towel example gives the message: Please add these additional
                                // payments : "Towel". Hashtable order is not defined, so several
                                // names may appear in any order.
                                ss = js.Serialize(d);
                            }
                            else
                            {
                                ss = ss + ',' + js.Serialize(d);
                            }
                        }
                        ErrorObject.Add("Please add these additional payments : " + ss);
                    }
                }
            }
            else
            {
                // With no payment array at all, the raw compulsory list is reported unchanged. An
                // empty but non-null array reports nothing, because the length test above skips
                // the check.
                if (!string.IsNullOrEmpty(hidcompulsoryfield))
                {
                    ErrorObject.Add("Please add these additional payments : " + hidcompulsoryfield);
                }
            }
            return isValid;
        }



        /// <summary>
        /// Returns true when ReceiptAmtPaid is below the tenant's minbillamounttobepaid parameter.
        /// It adds no message, and a missing parameter row means no minimum applies.
        /// </summary>
        private bool ChkMinbillAmount()
        {
            bool isValid = false;
            DataTable dtminbill = new DataTable();

            dtminbill = get_gymParameter("minbillamounttobepaid", false, Convert.ToString(Tenantid));
            if (dtminbill.Rows.Count > 0)
            {
                // Both values go through Convert.ToDecimal, so a non-numeric paid amount or
                // parameter value throws FormatException.
                if (Convert.ToDecimal(ReceiptAmtPaid) < Convert.ToDecimal(dtminbill.Rows[0]["PRM_value"]))
                {
                    isValid = true;
                }

            }
            return isValid;
        }





        #endregion VALIDATION

        #region SET METHOD

        /// <summary>
        /// Builds one membership entry per row and replaces EntMemberships with the new array. Rows
        /// are grouped by membership_uniqueid: consecutive rows with the same id share a GUID, and
        /// the same id appearing again later gets a new one.
        /// </summary>
        public void SetMemberShipData(DataTable dt)
        {
            string currentuniqueid = "";
            string currentguid = "";
            ClsMembershipData[] entTemp = new ClsMembershipData[dt.Rows.Count];
            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                // currentuniqueid holds the previous row's id (set at the end of the loop), so a
                // new GUID is made each time the id changes from one row to the next.
                if (currentuniqueid != Convert.ToString(dt.Rows[i]["membership_uniqueid"]))
                {
                    currentguid = System.Guid.NewGuid().ToString();
                }

                entTemp[i] = new ClsMembershipData();
                entTemp[i].Productid = dt.Rows[i]["Prod_ProductId"].ToString();
                entTemp[i].ProductName = dt.Rows[i]["productselected"].ToString();
                entTemp[i].Actdate = dt.Rows[i]["PurchaseDate"].ToString();
                entTemp[i].Validdays = dt.Rows[i]["Prod_ValidDays"].ToString();

                // A valid days value that is empty or "1" makes the product expire on its
                // activation date. Otherwise the expiry is activation plus valid days minus one.
                // An activation on the 1st with 30 valid days expires on the 30th.
                if (string.IsNullOrEmpty(entTemp[i].Validdays.Trim()) || entTemp[i].Validdays.Trim() == "1")
                {
                    entTemp[i].Expdate = entTemp[i].Actdate;
                }
                else
                {
                    entTemp[i].Expdate = Convert.ToDateTime(entTemp[i].Actdate).AddDays(Convert.ToDouble(entTemp[i].Validdays)).AddDays(-1).ToString("dd-MMM-yyyy");
                }
                entTemp[i].Producttype = dt.Rows[i]["Prod_Type"].ToString();
                entTemp[i].Rowid = dt.Rows[i]["Prod_ProductId"].ToString();
                string validdays = dt.Rows[i]["Prod_ValidDays"].ToString();
                // Every entry takes the bill's purchase date as its activation date, not the
                // PurchaseDate column used for Actdate above.
                string activationdate = Purchasedate.ToString();

                entTemp[i].Mepi_tenantId = Convert.ToString(Tenantid);
                entTemp[i].Mepi_ProductID = dt.Rows[i]["prod_ProductID"].ToString();
                entTemp[i].Mepi_packageId = dt.Rows[i]["packageId"].ToString();
                entTemp[i].Mepi_CampaignID = dt.Rows[i]["CampaignID"].ToString();
                // Throws rather than adding to ErrorObject, which stops the whole conversion, when
                // activation falls more than Activationearlierthenpurchasedate days before the
                // purchase date.
                if (Convert.ToDateTime(activationdate) < Convert.ToDateTime(Purchasedate).AddDays(-Convert.ToInt32(Activationearlierthenpurchasedate)))
                {
                    throw new Exception("Activation date cannot be earlier than " + Convert.ToDateTime(Purchasedate).AddDays(-Convert.ToInt32(Activationearlierthenpurchasedate)).ToString("dd-MMM-yyyy"));
                }

                entTemp[i].mepi_MemberId = Convert.ToString(Memberid);
                entTemp[i].Mepi_ProductTypeInfo = null;
                entTemp[i].Mepi_GroupTypeId = MembershipType;
                entTemp[i].Mepi_GroupGuid = null;
                entTemp[i].Mepi_BaseCost = dt.Rows[i]["Prod_BaseCost"].ToString();
                entTemp[i].Mepi_DiscountAmount = "";
                entTemp[i].Mepi_DiscountPercent = "";
                entTemp[i].Mepi_ActualAmount = dt.Rows[i]["Prod_BaseCost"].ToString();
                // Status "6" is used only when Mpd is "0" and balance reaches minbal, and a zero
                // balance turns it back to "0". For example, with Mpd "0", balance 500 and minbal
                // 100 the status is "6", while any other Mpd gives "0".
                if ((Mpd == "0") & (balance >= minbal))
                {
                    entTemp[i].Mepi_Status = Convert.ToString(6);
                    if (balance == 0)
                    {
                        entTemp[i].Mepi_Status = Convert.ToString(0);
                    }
                }
                else
                {
                    entTemp[i].Mepi_Status = Convert.ToString(0);
                }

                entTemp[i].Mepi_ActivationDate = activationdate;
                // Repeats the expiry rule above for the Mepi_ExpiryDate field, based on Actdate
                // rather than the activation date set just before.
                if (string.IsNullOrEmpty(entTemp[i].Validdays.Trim()) || entTemp[i].Validdays.Trim() == "1")
                {
                    entTemp[i].Mepi_ExpiryDate = entTemp[i].Actdate;
                }
                else
                {
                    entTemp[i].Mepi_ExpiryDate = Convert.ToDateTime(entTemp[i].Actdate).AddDays(Convert.ToDouble(entTemp[i].Validdays)).AddDays(-1).ToString("dd-MMM-yyyy");
                }

                entTemp[i].Mepi_Comments = dt.Rows[i]["membership_comments"].ToString();
                entTemp[i].Mepi_CreatedBy = Convert.ToString(Userid);
                entTemp[i].Mepi_CreatedDate = CurrentDateTime.ToString("dd-MMM-yyyy");
                entTemp[i].Mepi_MemberProductType = "purchase";
                entTemp[i].Mepi_BalanceAmount = null;
                entTemp[i].Mepi_GroupPaymentId = Groupid;
                entTemp[i].Mepi_packageDiscount = dt.Rows[i]["Mepi_PackageDiscount"].ToString();
                entTemp[i].Mepi_campaignDiscount = dt.Rows[i]["Mepi_CampaignDiscount"].ToString();
                entTemp[i].Mepi_userdiscount = dt.Rows[i]["Mepi_UserDiscount"].ToString();
                entTemp[i].Mepi_groupdiscount = null;
                entTemp[i].Mepi_Max_Freezing_day = dt.Rows[i]["prod_Max_Freezing_Day"].ToString();
                entTemp[i].Mepi_Min_Freezing_day = dt.Rows[i]["prod_Min_Freezing_Day"].ToString();
                entTemp[i].Mepi_Transferable = dt.Rows[i]["prod_Transferable"].ToString();
                entTemp[i].Mepi_ProdValidDays = validdays;
                entTemp[i].Mepi_ProdUsableDays = dt.Rows[i]["Prod_UsableDays"].ToString();
                entTemp[i].Mepi_NoOfSession = dt.Rows[i]["Prod_Sessions"].ToString();
                entTemp[i].Mepi_ProdType = dt.Rows[i]["Prod_Type"].ToString();
                // ClientRep is stored as the session owner that the session owner checks require
                // to be non-empty and not "0".
                entTemp[i].mepi_column25 = dt.Rows[i]["ClientRep"].ToString();
                entTemp[i].Mepi_GUID = currentguid;
                currentuniqueid = dt.Rows[i]["membership_uniqueid"].ToString();
            }

            EntMemberships = entTemp;
        }

        /// <summary>
        /// Builds one additional payment entry per row and replaces EntAdditionalPayments. An empty
        /// table gives an empty, non-null array, which makes RequiredAdditionalPayment skip its
        /// compulsory name check.
        /// </summary>
        public void SetAdditionalPaymentData(DataTable dt)
        {
            ClsAdditionalPaymentData[] entTemp = new ClsAdditionalPaymentData[dt.Rows.Count];
            if (dt.Rows.Count > 0)
            {
                // The prepaid deposit flag is set only when the table has exactly one row and that
                // row's name matches exactly. Two rows or a name in different case give false. An
                // empty table leaves the flag unchanged.
                IsPrepaidDepostAmount = (dt.Rows[0]["adpy_name"].ToString() == "Prepaid Deposit Amount" && dt.Rows.Count == 1);
            }

            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                entTemp[i] = new ClsAdditionalPaymentData();
                entTemp[i].adpy_Name = dt.Rows[i]["adpy_name"].ToString();
                entTemp[i].adpy_Type = dt.Rows[i]["adpy_type"].ToString();
                entTemp[i].adpy_comuteType = dt.Rows[i]["adpy_comutetype"].ToString();
                entTemp[i].adpy_comuteAmount = dt.Rows[i]["adpy_comuteamount"].ToString();
                entTemp[i].adpy_multiplicity = dt.Rows[i]["adpy_multiplicity"].ToString();
                entTemp[i].adpy_status = dt.Rows[i]["adpy_status"].ToString();
                entTemp[i].adpy_MemberProductGroupID = dt.Rows[i]["adpy_memberproductgroupid"].ToString();
                entTemp[i].adpy_description = dt.Rows[i]["adpy_description"].ToString();
                entTemp[i].adpy_ServiceOwner = dt.Rows[i]["adpy_serviceowner"].ToString();
                entTemp[i].adpy_RateServices = dt.Rows[i]["adpy_rateservices"].ToString();
                entTemp[i].adpy_Comments = dt.Rows[i]["adpy_comments"].ToString();
                entTemp[i].adpy_discount = dt.Rows[i]["adpy_discount"].ToString();
                // Only "yes", in any letter case, marks the payment as recurring; any other text
                // gives false.
                entTemp[i].IsRecurring = (dt.Rows[i]["IsRecurring"].ToString().ToLower() == "yes" ? 1 : 0) == 1 ? true : false;
            }
            EntAdditionalPayments = entTemp;

        }
        #endregion SET METHOD
    }
}
