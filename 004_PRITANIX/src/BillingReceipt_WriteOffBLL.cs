/*
 * Records and cancels write-offs against a bill. SaveWriteOff and CancelWriteOff run the same
 * checks in order: club access and active flag, then the closed-period check. Save also checks the
 * amount and the remaining balance. Each then opens a transaction and inserts or updates one
 * write-off row, built as a one-row DataTable. It recomputes member and bill balances, logs a
 * BillingTransaction entry and optionally saves a follow-up. The transaction is committed only at
 * the end of that sequence. Both methods report every outcome, including exceptions, as a returned
 * message string rather than by throwing.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using NORROFEN;
using AldeRix.CylaRio;
using System.Web.Script.Serialization;
namespace PRITANIX
{
    public static class BillingReceipt_WriteOffBLL
    {
        /// <summary>
        /// DESCRIPTION:INSERT Into All_billingReceipt_WriteOff|
        /// </summary>
        /// <param name="tran"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static int Insert_billingReceipt_WriteOff(MySqlTransaction tran, DataTable dt)
        {

            // Returns the DAL's result unchanged; SaveWriteOff treats a value above zero as the
            // new write-off's id.
            int status = 0;
            try
            {
                // The DataTable's columns and single row are turned into the parameter array by
                // HelperBLL.GetParameter.
                MySqlParameter[] param = HelperBLL.GetParameter(dt);
                status = BillingReceipt_WriteOffDAL.Insert_billingReceipt_WriteOff(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return status;
        }
        /// <summary>
        /// DESCRIPTION: FOR GENERATING DATATABLE
        /// </summary>
        /// <param name="writeOffAmount"></param>
        /// <param name="billId"></param>
        /// <param name="tenantId"></param>
        /// <param name="memberId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static DataTable GetWriteOff_InsertData(decimal writeOffAmount, int billId, int tenantId, int memberId, string writeOffReason, string userId, string timeZone, string writeOffComment)
        {
            // Columns are added without a type, so every value is stored in the row as a string.
            DataTable dt = new DataTable();
            dt.Columns.Add("Amt");
            dt.Columns.Add("Billingid");
            dt.Columns.Add("Tenantid");
            dt.Columns.Add("memberid");
            dt.Columns.Add("Status");
            dt.Columns.Add("WriteOffCreationReason");
            dt.Columns.Add("CreatedBy");
            dt.Columns.Add("CreatedDate");
            dt.Columns.Add("WriteOffComment");

            DataRow dr;
            dr = dt.NewRow();

            dr["Amt"] = writeOffAmount;
            dr["Billingid"] = billId;
            dr["Tenantid"] = tenantId;
            dr["memberid"] = memberId;
            // New write-offs start as "allowed"; GetWriteOff_UpdateData sets "cancelled" to
            // reverse one.
            dr["Status"] = "allowed";
            dr["WriteOffCreationReason"] = writeOffReason;
            dr["CreatedBy"] = userId;
            // The timestamp is taken in the tenant's time zone and formatted "yyyy-MM-dd
            // HH:mm:ss", which differs from the "dd-MMM-yyyy" date used on update.
            dr["CreatedDate"] = TimeZoneConverter.GetCurrentTimeByTimeZone(timeZone).DateTime.ToString("yyyy-MM-dd HH:mm:ss");
            dr["WriteOffComment"] = writeOffComment;
            dt.Rows.Add(dr);
            return dt;

        }

        /// <summary>
        /// DESCRIPTION: FOR GENERATING DATATABLE BEFORE CANCEL IN WRITEOFF
        /// </summary>
        /// <param name="writeOffId"></param>
        /// <param name="tenantID"></param>
        /// <param name="writeOffCancelReason"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static DataTable GetWriteOff_UpdateData(int writeOffId, int tenantID, string writeOffCancelReason, string userID, string timeZone)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID");
            dt.Columns.Add("Tenantid");
            dt.Columns.Add("Status");
            dt.Columns.Add("WriteOffCancellationReason");
            dt.Columns.Add("UpdatedBy");
            dt.Columns.Add("UpdatedDate");

            DataRow dr;
            dr = dt.NewRow();

            // DataTable column lookup ignores case, so "id" here writes to the "ID" column added
            // above.
            dr["id"] = writeOffId;
            dr["Tenantid"] = tenantID;
            dr["Status"] = "cancelled";
            // The cancellation reason is trimmed, so a null reason throws here before any update
            // runs.
            dr["WriteOffCancellationReason"] = writeOffCancelReason.Trim();
            dr["UpdatedBy"] = userID;
            dr["UpdatedDate"] = TimeZoneConverter.GetCurrentTimeByTimeZone(timeZone).DateTime.ToString("dd-MMM-yyyy");
            dt.Rows.Add(dr);
            return dt;
        }


        /// <summary>
        /// DESCRIPTION:GET DATA FROM All_billingReceipt_WriteOff
        /// </summary>
        /// <param name="writeOffId"></param>
        /// <param name="billId"></param>
        /// <param name="tenantId"></param>
        /// <returns></returns> 
        public static DataTable Get_All_BillingReceipt_WriteOff(string writeOffId, string billId, string tenantId)
        {
            // Values go in as passed strings, so a null or empty filter is sent to the DAL as
            // given.
            MySqlParameter[] param = new MySqlParameter[3];
            param[0] = new MySqlParameter("id", writeOffId);
            param[1] = new MySqlParameter("billid", billId);
            param[2] = new MySqlParameter("tenantid", tenantId);
            return BillingReceipt_WriteOffDAL.GetALL_billingReceipt_WriteOff(param);
        }
        /// <summary>
        /// DESCRIPTION:UPDATE data into All_BillingReceipt_writeoff
        /// </summary>        
        public static int Update_billingReceipt_WriteOff(MySqlTransaction tran, DataTable dt)
        {
            try
            {
                MySqlParameter[] param = HelperBLL.GetParameter(dt);
                return BillingReceipt_WriteOffDAL.Update_billingReceipt_WriteOff(param);

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// DESCRIPTION:SAVING The WriteOff
        /// </summary>        
        public static string SaveWriteOff(int billId, decimal writeOffAmount, int memberId, string tenantId, string billforid,
            string billAtId, string writeOffReason, string userId, string followupJson, string timeZone, string writeOffComment)
        {
            string message = string.Empty;
            string strErr = string.Empty;
            DateTime lastFollowupDate = System.DateTime.Now;
            ClsFollowupData objFollowupData;
            JavaScriptSerializer serializer;
            DataTable dt = new DataTable();
            DataTable dt_billing = new DataTable();
            int result = 0;
            MySqlTransaction tran = null;
            string sessionclooseResult = "";
            try
            {
                //Validate That the User Has Access to the Update The Data.
                dt_billing = CentralizedClubBll.Get_Billing_ClubAccess(Convert.ToString(billId), tenantId, userId);
                // Row 0 must hold "1" in column 0 (user may access the bill's club) and "1" in
                // column 1 (club active). An empty result throws, and the outer catch returns the
                // exception text.
                if (Convert.ToString(dt_billing.Rows[0][0]) != "1")
                {
                    strErr = "You do not have the rights to update/view  the data.";
                    return strErr;
                }
                if (Convert.ToString(dt_billing.Rows[0][1]) != "1")
                {
                    strErr = "The club has been made In Active.";
                    return strErr;
                }


                // Zero or negative amounts are rejected before any database write.
                if (writeOffAmount <= 0)
                {
                    strErr = "Number should be greate then zero.";
                    return strErr;
                }

                // The closed-period check uses today's date in the tenant's time zone, so a
                // write-off is refused once the current period is closed.
                sessionclooseResult = BPAddPaymentMstBLL.checkifthesessionisclosed(TimeZoneConverter.GetCurrentTimeByTimeZone(timeZone).DateTime.ToString("dd-MMM-yyyy"), billforid, billAtId, tenantId);
                if (!string.IsNullOrEmpty(sessionclooseResult.Trim()))
                {
                    strErr = sessionclooseResult;
                    return strErr;
                }

                dt = Payment.Get_BillingInfo_ByBillingId(tenantId, Convert.ToString(memberId), Convert.ToString(billId));
                if (dt.Rows.Count > 0)
                {
                    // Only when billing info is found is the amount capped at the remaining
                    // balance. In the message both values are shown as whole numbers: balance
                    // 10.50 and write-off 12 read "10" and "12", because Convert.ToInt32 rounds
                    // half to even.
                    if (Convert.ToDecimal(dt.Rows[0]["Balance"]) < Convert.ToDecimal(writeOffAmount))
                    {
                        strErr = "The balance Left to be paid is " + Convert.ToInt32(dt.Rows[0]["Balance"]) + " and you are Writing  off " + Convert.ToInt32(writeOffAmount) + ".";
                        return strErr;
                    }
                }


                try
                {
                    // Everything from the insert through the follow-up shares this one transaction
                    // and is committed together at the end.
                    tran = DataProvider.GetTransaction();
                    //Save the WriteOff
                    result = Insert_billingReceipt_WriteOff(tran, GetWriteOff_InsertData(writeOffAmount, billId, Convert.ToInt32(tenantId), memberId, writeOffReason, userId, timeZone, writeOffComment));

                    if (result > 0)
                    {
                        // Enrollment balance, bill balance and member status are recomputed in
                        // that order after the write-off row exists, so they include the new
                        // amount.
                        Common.UpdateBalance_InMemberEnrollment(tran, memberId);
                        Common.UpdateBalanceInBilling(tran, Convert.ToInt32(billId));
                        Common.FunUpdateMemberStatus(memberId, tran);
                        //make a entry in BillingTransaction in case of writeoff
                        BillingBLL.InsertUpdateBillTransaction(tran, Convert.ToInt32(billId), 0, result, "", Convert.ToDecimal(writeOffAmount), "writeoff", Convert.ToInt32(tenantId), "", "billed", "", userId);

                        // An empty string skips the follow-up; the JSON is deserialized into
                        // ClsFollowupData and validated before saving.
                        if (followupJson.Length > 0)
                        {
                            serializer = new JavaScriptSerializer();
                            objFollowupData = serializer.Deserialize<ClsFollowupData>(followupJson);
                            message = FollowupBLL.ValidateFollowup(objFollowupData.followuptype, objFollowupData.followupstatus, objFollowupData.callresponse,
                            objFollowupData.callcomments, objFollowupData.callconvertibility, objFollowupData.followupdate, objFollowupData.nextfollowupdate,
                            objFollowupData.expecteddate, objFollowupData.expectedamt, objFollowupData.nextdate);
                            if (message.Length > 0)
                            {
                                // Returning here skips Commit, so the finally block disposes the
                                // transaction uncommitted and the write-off is not kept.
                                return message;
                            }
                            // result is reused for the follow-up's save status once the write-off
                            // id has been logged.
                            result = FollowupBLL.SaveFollowup(objFollowupData, Convert.ToInt32(tenantId), memberId, Convert.ToInt32(userId), tran, lastFollowupDate);
                            if (result <= 0)
                            {
                                message = "Unable to save Followup.";
                                return message;
                            }
                        }
                        tran.Commit();
                        message = "Write Off done Successfully.";
                    }
                    else
                    {
                        message = "Unable to Write off.";
                    }
                }
                catch (Exception ex)
                {
                    // Errors inside the transaction return only ex.Message, while errors in the
                    // earlier checks reach the outer catch and return the full ex.ToString().
                    message = ex.Message;
                }
                finally
                {
                    // Dispose runs on every path out of the try, committed or not.
                    if (tran != null)
                    {
                        tran.Dispose();
                    }
                }

            }
            catch (Exception ex)
            {
                message = ex.ToString();
            }
            return message;
        }

        /// <summary>
        /// DESCRIPTION:CANCEL The WriteOff
        /// </summary>        
        public static string CancelWriteOff(int billId, string writeOffId, decimal writeOffAmount, int memberId, string tenantId, string billforid, string billAtId, string writeOffReason, string userId, string followupJson, string timeZone)
        {
            string message = String.Empty;
            string output = string.Empty;
            DataTable dt = new DataTable();
            MySqlTransaction tran = null;
            DataTable dt_WriteOff = new DataTable();
            ClsFollowupData objFollowupData;
            JavaScriptSerializer serializer;
            MySqlParameter[] param = new MySqlParameter[3];
            DateTime lastFollowupDate = System.DateTime.Now;
            int followupResult = 0;
            int result = 0;
            DataTable dt_billing = new DataTable();
            try
            {
                #region " VALIDATION FOR UPDATE - USER ACCESS & CLOSED SESSION"
                //Validate That the User Has Access to the Update The Data.
                dt_billing = CentralizedClubBll.Get_Billing_ClubAccess(Convert.ToString(billId), tenantId, userId);
                if (Convert.ToString(dt_billing.Rows[0][0]) != "1")
                {
                    message = "You do not have the rights to update/view  the data.";
                    return message;
                }
                if (Convert.ToString(dt_billing.Rows[0][1]) != "1")
                {
                    message = "The club has been made In Active.";
                    return message;
                }

                param[0] = new MySqlParameter("id", writeOffId);
                param[1] = new MySqlParameter("billid", billId);
                param[2] = new MySqlParameter("tenantid", tenantId);

                // The write-off is looked up by id, bill and tenant; its row supplies the creation
                // date for the period check and the amount for the transaction log.
                dt_WriteOff = Get_All_BillingReceipt_WriteOff(writeOffId, Convert.ToString(billId), tenantId);
                if (dt_WriteOff.Rows.Count > 0)
                {
                    string sessionclooseResult = "";
                    // Unlike SaveWriteOff, the period checked is the one holding the write-off's
                    // CreatedDate, so a write-off from a closed period cannot be cancelled. If no
                    // row is found this check is skipped.
                    sessionclooseResult = BPAddPaymentMstBLL.checkifthesessionisclosed(Convert.ToDateTime(dt_WriteOff.Rows[0]["CreatedDate"]).ToString("dd-MMM-yyyy"), billforid, billAtId, tenantId);
                    if (!string.IsNullOrEmpty(sessionclooseResult.Trim()))
                    {
                        message = sessionclooseResult;
                        return message;
                    }
                }
                #endregion

                tran = DataProvider.GetTransaction();
                //cancel writeoff
                result = Update_billingReceipt_WriteOff(tran, GetWriteOff_UpdateData(Convert.ToInt32(writeOffId), Convert.ToInt32(tenantId), writeOffReason, userId, timeZone));

                if (result > 0)
                {
                    Common.UpdateBalance_InMemberEnrollment(tran, memberId);
                    Common.UpdateBalanceInBilling(tran, Convert.ToInt32(billId));
                    Common.FunUpdateMemberStatus(memberId, tran);
                    //make a entry in BillingTransaction in case of writeoffcancel
                    BillingBLL.InsertUpdateBillTransaction(tran, billId, 0, Convert.ToInt32(writeOffId), "", Convert.ToDecimal(Convert.ToString(dt_WriteOff.Rows[0]["Amt"])), "writeoffcancel", Convert.ToInt32(tenantId), "", "billed", "", userId);

                    if (followupJson.Length > 0)
                    {
                        serializer = new JavaScriptSerializer();
                        objFollowupData = serializer.Deserialize<ClsFollowupData>(followupJson);
                        message = FollowupBLL.ValidateFollowup(objFollowupData.followuptype, objFollowupData.followupstatus, objFollowupData.callresponse,
                        objFollowupData.callcomments, objFollowupData.callconvertibility, objFollowupData.followupdate, objFollowupData.nextfollowupdate,
                        objFollowupData.expecteddate, objFollowupData.expectedamt, objFollowupData.nextdate);
                        if (message.Length > 0)
                        {
                            // As in SaveWriteOff, returning before Commit leaves the cancellation
                            // uncommitted when the transaction is disposed.
                            return message;
                        }
                        followupResult = FollowupBLL.SaveFollowup(objFollowupData, Convert.ToInt32(tenantId), memberId, Convert.ToInt32(userId), tran, lastFollowupDate);
                        if (followupResult <= 0)
                        {
                            message = "Unable to save Followup.";
                            return message;
                        }
                    }
                    // The success text is set before Commit; if Commit throws, the catch replaces
                    // it with the exception message.
                    message = "Write Off cancelled Successfully.";
                    tran.Commit();
                }
                else
                {
                    message = "Unable to cancel Write Off.";
                }


            }
            catch (Exception ex)
            {
                message = ex.Message;
            }
            finally
            {
                if (tran != null)
                {
                    tran.Dispose();
                }
            }
            return message;
        }
    }
}
