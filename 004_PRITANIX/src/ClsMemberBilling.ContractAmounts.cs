/*
 * Records key fob hand-outs as outward stock, saves a membership receipt, wraps several
 * stored-procedure reads, and prices recurring contracts. Read methods each open a new transaction
 * in the shared tran field, commit after reading and, except Contract_GetAll, roll back on error.
 * Receipt saving and key fob saving write on a transaction passed in or already held in tran. The
 * contract methods share EntMemberships, EntAdditionalPayments, EntAdditionalPaymentsOrg,
 * BillingAmt and posdecimal, so order matters: SetProMemberShip builds BillingAmt before
 * SetAdditionalPaymentAmount computes percentage charges from it.
 */
#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using AldeRix.CylaRio;

using Newtonsoft.Json;
#endregion

namespace PRITANIX
{
    public partial class ClsMemberBilling
    {

        #region KeyfobSavingMethods
        /// <summary>
        /// Writes nothing unless the tenant's "keyfobstock" parameter has value "yes" and status
        /// "active", compared without case. It also returns early if the member already has a fob
        /// recorded. It throws if the fob number is not in stock. Otherwise it inserts one outward
        /// stock row and tags it with the fob number, both on the caller's tran.
        /// </summary>
        private static void savekeyfobs(int memberid, string keyfobno, int tenantid, int createdBy, string createdByName, DateTime createdDate, MySqlTransaction tran)
        {
            Gym_ParametersBLL objParamSql = new Gym_ParametersBLL();
            bool manageStockStatus = false;

            try
            {
                objParamSql.Prm_Tenantid = tenantid;
                objParamSql.Prm_Class = "keyfobstock";
                // Only the first row of the parameter reader is read; any further rows are
                // ignored.
                using (MySqlDataReader sqlDR = objParamSql.Gym_Global_Variables_Get())
                {
                    if (sqlDR.HasRows)
                    {
                        sqlDR.Read();
                        if (Convert.ToString(sqlDR["prm_value"]).ToLower() == "yes" && Convert.ToString(sqlDR["prm_status"]).ToLower() == "active")
                        {
                            manageStockStatus = true;
                        }
                    }

                }
                if (manageStockStatus)
                {
                    //get the available stock of the keyfob
                    using (MySqlConnection sqlCon = NORROFEN.DataProvider.GetConnection())
                    {
                        // These two reads run on a new connection of their own, not on tran.
                        DataTable dtUnAssignedKeys = new DataTable();
                        dtUnAssignedKeys = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(sqlCon, "checkkeyfobexistformember", tenantid, memberid).Tables[0];
                        // Any row means the member already has a fob. The method then returns
                        // without a second outward record, so repeated calls for the same member
                        // add nothing.
                        if (dtUnAssignedKeys.Rows.Count > 0)
                        {
                            return;
                        }
                        DataTable dt = new DataTable();
                        // The fob is looked up by tenant and fob number, and only the first row's
                        // stockid is used.
                        dt = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(sqlCon, "checkkeyfobavailability"
                            , new MySqlParameter("@tenantid", tenantid), new MySqlParameter("@keyfob", keyfobno)).Tables[0];
                        if (dt.Rows.Count > 0)
                        {
                            // JsonConvert writes each DataTable row as an object keyed by column
                            // name, so these names are the keys the procedure receives. Renaming
                            // or dropping a column changes that payload.
                            DataTable dt1 = new DataTable();
                            dt1.Columns.Add("MemberId", Type.GetType("System.Int32"));
                            dt1.Columns.Add("CenterId", Type.GetType("System.Int32"));
                            dt1.Columns.Add("RecordType", Type.GetType("System.String"));
                            dt1.Columns.Add("GroupRecord", Type.GetType("System.String"));
                            dt1.Columns.Add("MemberProductInfoId", Type.GetType("System.Int32"));
                            dt1.Columns.Add("StockId", Type.GetType("System.Int32"));
                            dt1.Columns.Add("StockStatus", Type.GetType("System.Boolean"));
                            dt1.Columns.Add("AssignedStock", Type.GetType("System.Decimal"));
                            dt1.Columns.Add("GivenStock", Type.GetType("System.Decimal"));
                            dt1.Columns.Add("ReturnStock", Type.GetType("System.Decimal"));
                            dt1.Columns.Add("CreatedBy", Type.GetType("System.Int32"));
                            dt1.Columns.Add("CreatedByName", Type.GetType("System.String"));
                            dt1.Columns.Add("CreatedDate", Type.GetType("System.DateTimeOffset"));
                            dt1.Columns.Add("MemberRecordType", Type.GetType("System.String"));
                            dt1.Columns.Add("LotNo", Type.GetType("System.String"));
                            dt1.Columns.Add("SubLotNo", Type.GetType("System.String"));
                            dt1.Columns.Add("MfgDate", Type.GetType("System.DateTime"));
                            dt1.Columns.Add("MfgBy", Type.GetType("System.String"));
                            dt1.Columns.Add("ExpDate", Type.GetType("System.String"));
                            dt1.Columns.Add("GroupId", Type.GetType("System.Int32"));
                            dt1.Columns.Add("BarcodeNo", Type.GetType("System.String"));
                            dt1.Columns.Add("EntryType", Type.GetType("System.String"));

                            DataRow dr = null;
                            dr = dt1.NewRow();
                            string id = Guid.Empty.ToString();
                            dr["MemberId"] = memberid;
                            dr["CenterId"] = tenantid;
                            dr["RecordType"] = "Outward";
                            dr["GroupRecord"] = id;//always give guid id, as it is outward record.there for not premium product will be avalible
                            dr["MemberProductInfoId"] = 0;
                            dr["StockId"] = dt.Rows[0]["stockid"];
                            dr["StockStatus"] = true;
                            // One unit is given out; nothing is assigned or returned.
                            dr["AssignedStock"] = 0;
                            dr["GivenStock"] = 1;
                            dr["ReturnStock"] = 0;
                            dr["CreatedBy"] = createdBy;
                            dr["CreatedByName"] = createdByName;
                            // createdDate goes through its current-culture string form, so
                            // fractional seconds are lost: 10:15:30.750 becomes 10:15:30. The
                            // offset comes from the local time zone.
                            dr["CreatedDate"] = DateTimeOffset.Parse(Convert.ToString(createdDate));
                            dr["MemberRecordType"] = "Purchase";
                            dr["LotNo"] = @"";
                            dr["SubLotNo"] = @"";
                            // MfgDate is a DateTime column, so this text is converted to a
                            // DateTime when assigned. ExpDate is a string column and keeps the
                            // text as written.
                            dr["MfgDate"] = "1900-01-01 00:00:00.000";
                            dr["MfgBy"] = "0";
                            dr["ExpDate"] = "1900-01-01 00:00:00.000";
                            dr["GroupId"] = DBNull.Value;
                            dr["BarcodeNo"] = DBNull.Value;
                            dr["EntryType"] = DBNull.Value;
                            dt1.Rows.Add(dr);

                            string message = "";
                            bool _StockStatus;
                            // The result is not checked. OutwardStock_Insert passes its errors
                            // on, so a failed insert stops before the update below.
                            _StockStatus = OutwardStock_Insert(dt1, ref message,tran);

                            MySqlParameter[] objSqlParam = new MySqlParameter[]
                            {
                            new MySqlParameter("@keyfobno", keyfobno),
                            new MySqlParameter("@memberid", memberid),
                            new MySqlParameter("@tenantid", tenantid)
                            };
                            // This runs on tran, so it also matches the row just inserted there.
                            // It sets comments on every outward 'Key fobs' row of this member and
                            // tenant, not only the new one.
                            string strsql = "Update Stock_Record_Details set comments = @keyfobno where memberid = @memberid and stockname = 'Key fobs' and recordtype = 'Outward' and centerid = @tenantid";
                            SqlHelper.ExecuteNonQuery(tran, CommandType.Text, strsql, objSqlParam);
                        }
                        else
                        {
                            // This propagates through the catch below; the holder of tran decides
                            // whether to roll back.
                            throw new Exception("No key fob found in stock.");
                        }                        
                    }
                }
            }

            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                objParamSql = null;
            }
        }
        #region StockOutWardSave

        /// <summary>
        /// Sends the whole table as one JSON string parameter. It returns true only when the scalar
        /// result converts to a number above 0. An empty table sets message and returns false
        /// without calling the database. A null scalar converts to 0 and also gives false.
        /// </summary>
        private static bool OutwardStock_Insert(DataTable dt, ref string message,MySqlTransaction tran)
        {
            bool retValue = false;
            int stockmovementId = 0;
            MySqlCommand sqlCmd = new MySqlCommand();
            try
            {
                if (dt.Rows.Count > 0)
                {
                    string reportserialize = JsonConvert.SerializeObject(dt);
                    MySqlParameter[] objSqlParam = new MySqlParameter[]{
                    new MySqlParameter("@p_tvpMemberStockDetails", reportserialize)};

                    stockmovementId = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_OutwardStock_Insert_New", objSqlParam));
                    if (stockmovementId > 0)
                    {
                        retValue = true;
                    }                    
                }
                else
                {
                    message = "Please provide required information.";
                }                
            }

            catch (Exception)
            {
                throw;

            }

            return retValue;            
        }

        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Save membership payment and also insert into membership
        /// </summary>
        public bool CreateMembershipReceipt()
        {
            // Returns true whenever validation passes and no exception occurs. A rejected
            // follow-up still ends in true, with a message left in ErrorObject.
            bool retValue = false;
            try
            {
                // Global parameters are set before validation. Any entry validation adds to
                // ErrorObject skips every save and returns false.
                SetGlobalParameters();
                ValidateReceipt();
                if (ErrorObject.Count == 0)
                {
                    // Ins_ReceiptId is set before the payment and additional-payment saves run.
                    Ins_ReceiptId = SaveReceipt();
                    SavePayment();
                    SaveReceiptAdditionalPayment();
                    
                    // Follow-up data is validated only while a balance remains. A failed check
                    // does not stop the remaining steps. Its "@$$@" separators are turned into
                    // commas, so "a@$$@b" becomes "a,b".
                    if (Balance > 0)
                    {
                        string strmsg = validateFollowupData();
                        if (strmsg == "")
                        {
                            SaveComments();
                        }
                        else
                        {
                            strmsg = strmsg.Replace("@$$@", ",");
                            ErrorObject.Add(strmsg);
                                
                        }
                    }
                    // Balances and member status are recalculated on the same tran after all
                    // saves, including when follow-up validation failed.
                    Common.UpdateBalance_InMemberEnrollment(tran, Memberid);
                    Common.UpdateBalanceInBilling(tran, Ins_BillingId);
                    PRITANIX.Common.FunUpdateMemberStatus(Memberid, tran);

                    if (iselasticsearchenable)
                    {
                        #region Elastic Search Enable

                        // A failed search-index update is only logged; it does not make the
                        // receipt fail.
                        if (!PRITANIX.Common.Elastic_MemberDataUpdate(es_index, Memberid, tran))
                        {
                            PRITANIX.Common.BLL_ElasticSearch_ErrorLog(Memberid, tran);
                        }
                        #endregion
                    }

                    retValue = true;
                }
            }
            catch (Exception ex)
            {
                // The message is added to ErrorObject and the exception is rethrown. The caller
                // gets the exception, not a false result.
                retValue = false;
                ErrorObject.Add(ex.Message);
                throw ex;
            }
            return retValue;
        }

        #endregion

        /// <summary>
        /// To update GYM membercommom balance
        /// </summary>
        public int Update_gym_membercommon_balance(MySql.Data.MySqlClient.MySqlTransaction tran,string tenantid,string memberid, string trantype, double amount)
        {
            int retValue = 0;
            try
            {
                // The member id is sent as @meco_commonid. The method always returns 0, so failure
                // reaches the caller only as an exception.
                MySqlParameter[] sqlParam = new MySqlParameter[]{
                new MySqlParameter("@meco_commonid",memberid),
                new MySqlParameter("@tenantid",tenantid),
                new MySqlParameter("@tran_type",trantype),
                new MySqlParameter("@amount",amount)};
                SqlHelper.ExecuteNonQuery(this.tran, "proc_update_gym_membercommon_balance", sqlParam);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retValue;
        }

        /// <summary>
        /// Get all tenant list
        /// </summary>
        public DataTable GetTenant()
        {
            // Assigns a new transaction to the shared tran field and commits it after the read.
            // Calling this between steps of a write that uses tran replaces that reference.
            DataTable dt = new DataTable();
            MySqlParameter[] sqlParam = new MySqlParameter[4];
            try
            {
                tran = NORROFEN.DataProvider.GetTransaction();

                sqlParam[0] = new MySqlParameter("@tent_tenantID", Tenantid);
                sqlParam[1] = new MySqlParameter("@tent_Name", null);
                sqlParam[2] = new MySqlParameter("@tent_CompanyId", Companyid);
                // Status 1 is always sent, together with the instance's Tenantid and Companyid.
                sqlParam[3] = new MySqlParameter("@tent_status", 1);

                dt = SqlHelper.ExecuteDataset(tran, "gym_Tenant_GetAll", sqlParam).Tables[0];

                tran.Commit();
            }
            catch (Exception ex)
            {
                tran.Rollback();
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Get bill that need to be recurred
        /// </summary>
        /// <param name="days">per cycle time</param>
        public DataTable RecurringBillingMembers(int days, int TenantId, int ContractId)
        {
            // Only the first result table is returned; any other result sets are dropped.
            DataTable dt = new DataTable();
            MySqlParameter[] sqlParam = new MySqlParameter[3];
            try
            {
                tran = NORROFEN.DataProvider.GetTransaction();
                sqlParam[0] = new MySqlParameter("@Days", days);
                sqlParam[1] = new MySqlParameter("@TenantId", TenantId);
                sqlParam[2] = new MySqlParameter("@ContractId", ContractId);

                dt = SqlHelper.ExecuteDataset(tran, "Proc_RecurringBilling_Member_GetAll", sqlParam).Tables[0];

                tran.Commit();
            }
            catch (Exception ex)
            {
                tran.Rollback();
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Get payments of freezed contracts
        /// </summary>
        public DataSet FreezeContract_Payment(int TenantId, int ContractId)
        {
            // Returns every result set of the procedure, not just the first.
            DataSet dsTables = new DataSet();
            MySqlParameter[] sqlParam = new MySqlParameter[2];
            try
            {
                tran = NORROFEN.DataProvider.GetTransaction();
                sqlParam[0] = new MySqlParameter("@TenantId", TenantId);
                sqlParam[1] = new MySqlParameter("@ContractId", ContractId);

                dsTables = SqlHelper.ExecuteDataset(tran, "Proc_FreezedContractPayment_Member_GetAll", sqlParam);

                tran.Commit();
            }
            catch (Exception ex)
            {
                tran.Rollback();
                throw ex;
            }
            return dsTables;
        }

        /// <summary>
        /// The cycle length comes from the BillingcycleDays field, not from the days argument. All
        /// result tables are returned.
        /// </summary>
        public DataSet RecurringBillingMembers_New(int days, int TenantId, int ContractId)
        {
            DataSet dsTables = new DataSet();
            MySqlParameter[] sqlParam = new MySqlParameter[3];
            try
            {
                tran = NORROFEN.DataProvider.GetTransaction();                
                sqlParam[0] = new MySqlParameter("@TenantId", TenantId);
                sqlParam[1] = new MySqlParameter("@ContractId", ContractId);
                sqlParam[2] = new MySqlParameter("@Billingcycledays", BillingcycleDays);

                dsTables = SqlHelper.ExecuteDataset(tran, "Proc_RecurringBilling_Member_GetAll_new", sqlParam);

                tran.Commit();
            }
            catch (Exception ex)
            {
                tran.Rollback();
                throw ex;
            }
            return dsTables;
        }

        /// <summary>
        /// Get closing date of contract in particular company
        /// </summary>
        public DataTable Contract_GetAll()
        {
            // Filters by the instance's Tenantid and BillingcycleDays with status 1, and returns
            // the first table.
            DataTable dt = new DataTable();
            MySqlParameter[] sqlParam = new MySqlParameter[3];
            try
            {
                tran = NORROFEN.DataProvider.GetTransaction();
                sqlParam[0] = new MySqlParameter("@TenantId", Tenantid);
                sqlParam[1] = new MySqlParameter("@Status", 1);                
                sqlParam[2] = new MySqlParameter("@BillingcycleDate", BillingcycleDays);
                dt = SqlHelper.ExecuteDataset(tran, "Proc_Contract_GetAll", sqlParam).Tables[0];
                tran.Commit();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        #region REcurring contract

        /// <summary>
        /// Get total amount of membership and reoccuring additional payment
        /// </summary>
        /// <param name="RecurringAdditionalAmt">Out recurrimg additonal amount</param>
        /// <returns>Total amount</returns>
        public decimal GetRecurringAmount(ref decimal RecurringAdditionalAmt)
        {
            // Sums the recurring price of each recurring membership. The percentage charge on that
            // sum goes out through RecurringAdditionalAmt, not into the total. Recurring fixed or
            // variable extras are added to the total. Example: memberships 100 and 50, a recurring
            // "base" 10% item, and a recurring fixed 20 give RecurringAdditionalAmt 15 and a total
            // of 170. With no additional payments, RecurringAdditionalAmt stays 0.
            decimal TotalAmount = 0;
            RecurringAdditionalAmt = 0;
            for (int i = 0; i < EntMemberships.Length; i++)
            {
                if (EntMemberships[i].Mepi_IsRecurring)
                {
                    TotalAmount = TotalAmount + Convert.ToDecimal(EntMemberships[i].Mepi_RecurringPrice);
                }
            }

            if (EntAdditionalPayments != null)
            {
                if (EntAdditionalPayments.Length > 0)
                {
                    /*Get recurring amount of additional amount*/

                    RecurringAdditionalAmt = caluclateTax(TotalAmount, 1, null);
                    for (int j = 0; j < EntAdditionalPayments.Length; j++)
                    {
                        if (EntAdditionalPayments[j].IsRecurring && (Convert.ToString(EntAdditionalPayments[j].adpy_comuteType).ToLower() == "fixed amt"
                            || Convert.ToString(EntAdditionalPayments[j].adpy_comuteType).ToLower() == "variable amt"))
                        {
                            TotalAmount = TotalAmount + Convert.ToDecimal(EntAdditionalPayments[j].adpy_comuteAmount);
                        }
                    }
                }
            }

            return TotalAmount;
        }

        /// <summary>
        /// Get total amount accoring to the refundable flag
        /// </summary>
        /// <param name="isrefundable">Type of refundable</param>
        /// <returns>Total amount</returns>
        public decimal GetAdditionalPaymentAmount(string isrefundable, bool getall, int isrecurring)
        {
            // Adds only fixed or variable amounts; percentage-type items never count. When getall
            // is false, adpy_Type must equal isrefundable, ignoring case. isrecurring above 0
            // keeps only recurring items. Example: non-refundable fixed 30 and refundable fixed 20
            // give 30 for "Non Refundable" and 50 with getall.
            decimal TotalAmount = 0;
            if (EntAdditionalPayments != null)
            {
                if (EntAdditionalPayments.Length > 0)
                {
                    for (int i = 0; i < EntAdditionalPayments.Length; i++)
                    {
                        if (isrecurring > 0 && !EntAdditionalPayments[i].IsRecurring)
                        {
                            continue;
                        }
                        if ((Convert.ToString(EntAdditionalPayments[i].adpy_comuteType).ToLower() == "fixed amt"
                               || Convert.ToString(EntAdditionalPayments[i].adpy_comuteType).ToLower() == "variable amt")
                               && (getall || Convert.ToString(EntAdditionalPayments[i].adpy_Type).ToLower() == isrefundable.ToLower()))
                        {
                            TotalAmount = TotalAmount + Convert.ToDecimal(EntAdditionalPayments[i].adpy_comuteAmount);
                        }
                    }
                }
            }
            return TotalAmount;
        }

        /// <summary>
        /// Calucate tax accroding to compute type
        /// </summary>
        /// <param name="_ProductBaseAmount">Project base amouunt</param>
        /// <returns>Total amount</returns>
        public decimal caluclateTax(decimal _ProductBaseAmount, int isrecurring, ClsAdditionalPaymentDataOrg[] Items)
        {
            // Items, when given, replaces EntAdditionalPaymentsOrg as the list to price. The
            // emptiness check below still looks at EntAdditionalPaymentsOrg, so with that null or
            // empty the result is 0 even if Items has entries.
            ClsAdditionalPaymentDataOrg[] dt = EntAdditionalPaymentsOrg;
            if (Items != null)
            {
                dt = Items;
            }
            string computeType = "";
            decimal TotalAmount = 0;
            decimal tempAmount = 0;
            if (EntAdditionalPaymentsOrg != null)
            {
                if (EntAdditionalPaymentsOrg.Length > 0)
                {
                    for (int i = 0; i <= dt.Length - 1; i++)
                    {
                        if (isrecurring > 0 && !dt[i].IsRecurring)
                        {
                            continue;
                        }
                        computeType = Convert.ToString(dt[i].adpy_comuteType).ToLower();
                        tempAmount = Convert.ToDecimal(dt[i].adpy_comuteAmount);
                        // Percent of base only. The same applies for "base + all refundable": no
                        // refundable amount enters here.
                        if (computeType == "base" | computeType == "base + all refundable")
                        {
                            TotalAmount +=  _ProductBaseAmount * tempAmount / 100;
                        }
                        else if (computeType == "all non refundable" | computeType == "all refundable + all non refundable")
                        {
                            // Percent of the current non-refundable fixed and variable amounts in
                            // EntAdditionalPayments. These can change once
                            // SetAdditionalPaymentAmount overwrites amounts.
                            TotalAmount +=  GetAdditionalPaymentAmount("Non Refundable", false, isrecurring) * tempAmount / 100;
                        }
                        else if (computeType == "base + all non refundable" | computeType == "base + all refundable + all non refundable")
                        {
                            // Example: base 200, non-refundable fixed sum 40 and a 5% item give
                            // (200 + 40) * 5 / 100 = 12. Types outside the six listed here, such
                            // as "fixed amt", add nothing.
                            TotalAmount += (_ProductBaseAmount + GetAdditionalPaymentAmount("Non Refundable", false, isrecurring)) * tempAmount / 100;
                        }
                    }
                }
            }
            return TotalAmount;
        }

        /// <summary>
        /// Get number of months that need to be paid accroding to contract start date
        /// </summary>
        /// <returns>Returns of month in dictionari</returns>
        public IDictionary<string, object> GetBillCount()
        {
            // Puts only billcount into the dictionary. It is 2 when the contract starts exactly on
            // BillingCycleDate. It is also 2 when the start day of month is at or below
            // PercentageOf_Days_ForInstallment, or when the prorated amount fits within BillingAmt
            // plus Additionalpaymentamt. Otherwise it stays 0.
            ArrayList arr = new ArrayList();
            int day = Convert.ToDateTime(EntContractData.ContractStartDate).Day;
            string Message = "";
            int billcount = 0;
            // DateTime.Compare includes the time of day, so the same date at a different time is
            // not treated as equal.
            int iValue = DateTime.Compare(Convert.ToDateTime(EntContractData.ContractStartDate), BillingCycleDate);
            if (iValue == 0)
            {
                Message = "2 bills";
                billcount = 2;
            }
            else
            {
                MinimumInstallmentToBeDeposited = MinimumInstallmentToBeDeposited;
                int days;
                decimal RecurringAmt = 0;
                decimal PerdayAmt = 0;
                decimal BillAmt = Convert.ToDecimal(BillingAmt);
                for (int i = 0; i < EntMemberships.Length; i++)
                {
                    if (EntMemberships[i].Mepi_IsRecurring)
                    {
                        // Daily rate per recurring membership: actual 300 over 30 valid days adds
                        // 10. A Validdays of 0 throws DivideByZeroException.
                        RecurringAmt += (Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[i].Validdays));
                    }
                }
                // Convert.ToInt32 rounds half to even, so 19.5 days become 20 and 20.5 days also
                // become 20. Twenty days at 10 a day give PerdayAmt 200.
                days = Convert.ToInt32((BillingCycleDate.Subtract(Convert.ToDateTime(EntContractData.ContractStartDate))).TotalDays);
                PerdayAmt = days * RecurringAmt;

                /*If billing start day not greater than %day*/
                if (day <= Convert.ToInt32(PercentageOf_Days_ForInstallment))
                {
                    Message = "2 bills";
                    billcount = 2;
                }
                else
                {
                    // Both sides are rounded to posdecimal before comparing. With a threshold of
                    // 15, a start on day 20 and a billed 150 against a prorated 200 fall through
                    // with billcount 0.
                    if (Math.Round(PerdayAmt, posdecimal) == Math.Round((Convert.ToDecimal(BillingAmt) + Convert.ToDecimal(Additionalpaymentamt)), posdecimal))
                    {
                        Message = "2 bills";
                        billcount = 2;
                    }
                    else if (Math.Round(Convert.ToDecimal(BillAmt) + Convert.ToDecimal(Additionalpaymentamt), posdecimal) >= Math.Round(PerdayAmt, posdecimal))                    
                    {
                        Message = "3 bills";
                        billcount = 2;
                    }
                    else
                    {

                    }
                }
            }

            IDictionary<string, object> dic = new Dictionary<string, object>();
            dic["billcount"] = billcount;
            return dic;
        }

        /// <summary>
        /// Set payment splitt amount in case of multiple payment type
        /// </summary>
        /// <param name="TotalPayment">Total amount paid by the member</param>
        void SetSplitBillingPayment(decimal TotalPayment)
        {
            // Splits TotalPayment over the payment types in proportion to their original amounts.
            // The last type gets the remainder, so the unrounded shares add up to TotalPayment.
            // Example: originals 60 and 40 out of 100, with TotalPayment 50, give 30 and 50 - 30 =
            // 20. EntPayment must have at least as many entries as EntPaymentOrg.
            decimal amtpaid = 0;
            for (int i = 0; i <= EntPaymentOrg.Length - 1; i++)
            {
                // When membershiptotal is not above 0, entries before the last keep whatever
                // amount EntPayment already held.
                if(Convert.ToDecimal(membershiptotal) > 0)
                 EntPayment[i].Bipy_AmountPaid = Convert.ToString((Convert.ToDecimal(EntPaymentOrg[i].Bipy_AmountPaid) * TotalPayment) / (Convert.ToDecimal(membershiptotal) + Convert.ToDecimal(Additionalpaymentamt)));
                if (i == EntPaymentOrg.Length - 1)
                    EntPayment[i].Bipy_AmountPaid = Convert.ToString(Math.Round(TotalPayment - amtpaid, posdecimal));
                else
                    amtpaid = amtpaid + Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid);

                /*For store value upto decimal position*/
                EntPayment[i].Bipy_AmountPaid = Math.Round(Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid), posdecimal).ToString();
                // The share is added to the running total for this bill, and an empty total counts
                // as 0.
                EntPayment[i].Bipy_TotalAmountPaidInBill = Convert.ToString(Convert.ToDecimal(string.IsNullOrEmpty(EntPayment[i].Bipy_TotalAmountPaidInBill) ? "0" : EntPayment[i].Bipy_TotalAmountPaidInBill)
                                                                   + Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid));

            }
        }

        /// <summary>
        /// Set recurring billing amount accroding to daily amount
        /// </summary>
        void SetProMemberShip(ref decimal TotalAmountPaid, ref decimal oneTimeAmt)
        {
            // Prorates each recurring membership to the days from contract start to
            // BillingCycleDate. Non-recurring ones get only Actdate and add to oneTimeAmt. Every
            // membership's final actual amount is added to BillingAmt.
            decimal tempval = 0;
            DateTime dt = BillingCycleDate;
            // Convert.ToInt32 of TotalDays rounds half to even, as in GetBillCount.
            int days = Convert.ToInt32(dt.Subtract(Convert.ToDateTime(EntContractData.ContractStartDate)).TotalDays);         
            for (int i = 0; i < EntMemberships.Length; i++)
            {
                if (EntMemberships[i].Mepi_IsRecurring)
                {
                    decimal baseamt = Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost);
                    int validdays = Convert.ToInt32(EntMemberships[i].Validdays);
                    int nosession = Convert.ToInt32(EntMemberships[i].Mepi_NoOfSession);
                    int validproduct = Convert.ToInt32(EntMemberships[i].Mepi_ProdUsableDays);
                    string expdate = EntMemberships[i].Mepi_ExpiryDate;

                    /* Per day amount calculation*/
                    decimal perdayamt = Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[i].Validdays);

                    EntMemberships[i].Actdate = EntContractData.ContractStartDate.ToString();
                    // Validdays and the other source fields are overwritten here. A second call
                    // would prorate again against the shortened values, so this must run once per
                    // contract setup.
                    EntMemberships[i].Validdays = days.ToString();
                    EntMemberships[i].Mepi_ExpiryDate = EntContractData.ContractStartDate.AddDays(days).ToString();
                    EntMemberships[i].Expdate = EntContractData.ContractStartDate.AddDays(days).ToString();
                    // Example: base 300, 30 valid days, 10 days, 10% proDiscount give base 100,
                    // discount 10 and actual 90. Sessions and usable days use integer division: 12
                    // sessions become 10*12/30 = 4, and 25 usable days become 250/30 = 8. Zero
                    // valid days throws.
                    EntMemberships[i].Mepi_BaseCost = ((baseamt * days) / validdays).ToString();
                    EntMemberships[i].Mepi_ProdUsableDays = ((days * validproduct) / (validdays)).ToString();
                    EntMemberships[i].Mepi_NoOfSession = ((days * nosession) / (validdays)).ToString();
                    tempval = Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost) - (Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost)
                        * Convert.ToDecimal(EntMemberships[i].proDiscount) / 100);

                    EntMemberships[i].Mepi_ActualAmount = tempval.ToString();
                    EntMemberships[i].Mepi_DiscountPercent = EntMemberships[i].proDiscount;
                    EntMemberships[i].Mepi_userdiscount = EntMemberships[i].proDiscount;
                    EntMemberships[i].Mepi_DiscountAmount = ((Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost)
                        * Convert.ToDecimal(EntMemberships[i].proDiscount) / 100)).ToString();

                    EntMemberships[i].Mepi_ProdValidDays = ((days * validproduct) / (validdays)).ToString();

                    TotalAmountPaid = TotalAmountPaid + Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount);
                }
                else
                {
                    EntMemberships[i].Actdate = EntContractData.ContractStartDate.ToString();
                    oneTimeAmt = oneTimeAmt + Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount);
                }

                /*For Bill Amount*/
                BillingAmt = (Convert.ToDecimal(BillingAmt) + Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount)).ToString();
            }
        }

        /// <summary>
        /// To set additional payment amount
        /// </summary>
        decimal SetAdditionalPaymentAmount(decimal RecurringAdditionalAmt, bool isrecurring, ref decimal TotalAmountPaid, ref bool AddAdditionalpaymentamt)
        {
            // Works only when Additionalpaymentamt is non-empty; otherwise it returns 0 and
            // changes nothing. It returns the sum of fixed and variable amounts, which are not
            // added to TotalAmountPaid. Percentage items are priced and added to TotalAmountPaid
            // instead.
            decimal adpayamt = 0;
            string othertaxamt = "";
            if (!string.IsNullOrEmpty(Additionalpaymentamt))
            {
                // This runs before the loop overwrites adpy_comuteAmount, so the recurring
                // percentage copied there is the value entered before pricing.
                SetAdditionalPaymentRecurringAmount(RecurringAdditionalAmt);
                adpayamt = EntAdditionalPayments.Where(o => Convert.ToString(o.adpy_comuteType).ToLower() == "fixed amt"
                            || Convert.ToString(o.adpy_comuteType).ToLower() == "variable amt").Select(o => Convert.ToDecimal(o.adpy_comuteAmount)).Sum();
                for (int i = 0; i <= EntAdditionalPaymentsOrg.Length - 1; i++)
                {
                    othertaxamt = Convert.ToString(EntAdditionalPaymentsOrg[i].adpy_comuteType).ToLower();
                    if (isrecurring)
                    {
                        // In recurring mode only recurring original items are considered. Meeting
                        // any recurring one, fixed or percentage, sets AddAdditionalpaymentamt.
                        if (EntAdditionalPaymentsOrg[i].IsRecurring == false)
                        {
                            continue;
                        }
                        if (EntAdditionalPaymentsOrg[i].IsRecurring)
                        {
                            AddAdditionalpaymentamt = true;
                        }
                    }
                    if (othertaxamt == "fixed amt" || othertaxamt == "variable amt")
                    {
                        continue;
                    }
                    ClsAdditionalPaymentDataOrg[] item = new ClsAdditionalPaymentDataOrg[1];
                    item[0] = EntAdditionalPaymentsOrg[i];
                    // Each percentage item is priced alone on BillingAmt, which SetProMemberShip
                    // must already have filled, and rounded to posdecimal. Example: BillingAmt 90
                    // and a "base" 10% item give 9.00.
                    string amount = Convert.ToString(Math.Round((caluclateTax(Convert.ToDecimal(BillingAmt), 0, item)), posdecimal));
                    foreach (ClsAdditionalPaymentData val in EntAdditionalPayments)
                    {
                        // Matching is by name. If several items share a name, each gets the amount
                        // and each adds it to TotalAmountPaid.
                        if (val.adpy_Name == item[0].adpy_Name)
                        {
                            val.adpy_comuteAmount = amount;
                            TotalAmountPaid = TotalAmountPaid + Convert.ToDecimal(amount);
                        }
                    }
                }
            }
            return adpayamt;
        }

        /// <summary>
        /// To Set Additional payment recurring amount
        /// </summary>
        void SetAdditionalPaymentRecurringAmount(decimal RecurringAdditionalAmt)
        {
            // Every recurring item gets the same RecurringAdditionalAmt, and its current compute
            // amount is kept as RecurringPercentage. Nothing happens while Additionalpaymentamt is
            // empty.
            if (!string.IsNullOrEmpty(Additionalpaymentamt))
            {
                for (int i = 0; i <= EntAdditionalPayments.Length - 1; i++)
                {
                    /*when additonal amount is recurring than add recurring amount in additonal amount*/
                    if (EntAdditionalPayments[i].IsRecurring)
                    {
                        EntAdditionalPayments[i].RecurringAmount = RecurringAdditionalAmt;
                        EntAdditionalPayments[i].RecurringPercentage = Convert.ToDecimal(EntAdditionalPayments[i].adpy_comuteAmount);
                    }
                }
            }
        }
        #endregion
    }
}
