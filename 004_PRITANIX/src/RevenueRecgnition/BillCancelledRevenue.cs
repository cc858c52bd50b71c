/*
 * Reverses revenue when a submitted invoice is cancelled, working through the bill one revenue
 * line at a time inside the caller's MySQL transaction. ProcessRev first reads the bill's
 * membership and additional-payment lines and the migrated-revenue start date. It then builds one
 * instance per line, and each constructor loads that line's flags, transfer/upgrade tables and
 * transfer date through RevenueDAL. Plain POS or membership lines are checked for a closed period
 * and then deleted. Lines from a transfer or upgrade are checked on the destination line and the
 * source rows before being reversed, and migrated transfer memberships are refused. When
 * disable_revenue_fusion is "1", every public entry point returns without reading or writing.
 */
using System;
using System.Data;
using System.Linq;
using NORROFEN;
using MySql.Data.MySqlClient;

namespace PRITANIX.RevenueRecgnition
{
    /// <summary>
    /// This class will deal with revenue where user do cancellation of invoice which was submitted
    /// </summary>
    public class BillCancelledRevenue
    {
        #region Properties
        /// <summary>
        /// Taken from the first row of the first result table; any non-zero value means true.
        /// </summary>
        private bool IsPosBill { get; set; }
        private bool IsMembershipBill { get; set; }
        private bool IsBillCreatedFromTransfer { get; set; }
        private bool IsBillCreatedFromUpgrade { get; set; }
        /// <summary>
        /// Source and destination rows of a transfer or upgrade, from the second and third result
        /// tables.
        /// </summary>
        private DataTable DT_TransferUpgradeFrom { get; set; }
        private DataTable DT_TransferUpgradeTo { get; set; }
        private MySqlTransaction _Tran { get; set; }
        private int MemberProductInfoId { get; set; }

        /// <summary>
        /// Set by ProcessRev before any instance is built, and read by the instance checks. A null
        /// value means no upload date was returned, which turns off the date rule in
        /// isRevenueClosedAgainstPosAndMembership.
        /// </summary>
        [ThreadStatic]
        private static DateTime? MigratedRevenueUploadDate = null;
        private DataTable dtFromMembershipDetails { get; set; }
        /// <summary>
        /// Loaded with the time part dropped, and only when the bill came from a transfer or
        /// upgrade; otherwise it keeps default(DateTime).
        /// </summary>
        private DateTime TransferUpgradeDate { get; set; }
        #endregion

        /// <summary>
        /// When revenue fusion is disabled, the instance keeps its defaults: flags false and tables
        /// null.
        /// </summary>
        private BillCancelledRevenue(int billId, int memberProductinfoId, int additionalPaymentId, int userId, MySqlTransaction tran)
        {
            if (System.Configuration.ConfigurationManager.AppSettings["disable_revenue_fusion"] == "1")
            {
                return;
            }
            else
            {
                MySqlParameter[] param = new MySqlParameter[]{
                                                       new MySqlParameter("p_billid", billId),
                                                       new MySqlParameter("p_memberproductinfoid", memberProductinfoId),
            };
                DataSet ds = NORROFEN.RevenueDAL.GetRevenueForbillCancelled(tran, param);

                _Tran = tran;
                // A null DataSet, or one with no tables, also leaves the flags false and the
                // tables null. When tables are present, four are expected.
                if (ds != null && ds.Tables.Count > 0)
                {
                    DataTable dt_1 = ds.Tables[0];
                    IsPosBill = Convert.ToInt32(dt_1.Rows[0]["IsPosBill"]) == 0 ? false : true;
                    IsMembershipBill = Convert.ToInt32(dt_1.Rows[0]["IsMemberShipBill"]) == 0 ? false : true;
                    IsBillCreatedFromTransfer = Convert.ToInt32(dt_1.Rows[0]["IsBillCreatedFromTransfer"]) == 0 ? false : true;
                    IsBillCreatedFromUpgrade = Convert.ToInt32(dt_1.Rows[0]["IsBillCreatedFromUpgrade"]) == 0 ? false : true;
                    if (IsBillCreatedFromTransfer || IsBillCreatedFromUpgrade)
                    { TransferUpgradeDate = Convert.ToDateTime(dt_1.Rows[0]["TransferUpgradeDate"]).Date; }
                    DT_TransferUpgradeFrom = ds.Tables[1];
                    DT_TransferUpgradeTo = ds.Tables[2];
                    dtFromMembershipDetails = ds.Tables[3];
                }
            }
        }
        public static void ProcessRev(int billId, int userId, MySqlTransaction tran)
        {
            //If we have local rule to stop revenue fusion then no need to test bill rev
            if (System.Configuration.ConfigurationManager.AppSettings["disable_revenue_fusion"] == "1") return;
            else
            {
                MySqlParameter[] param = new MySqlParameter[]
                {
                new MySqlParameter("p_billid", billId),
                };
                // Each row is one revenue line of the bill. IsMembershipBill 1 marks Id as a
                // member product info id; any other value marks it as an additional payment id.
                DataTable dt = NORROFEN.RevenueDAL.GetMemberProductInfoIdAndAdditionalPaymentId(param, tran);

                param = new MySqlParameter[]
                  {
                    new MySqlParameter("p_tenantid", System.DBNull.Value),
                      new MySqlParameter("p_billid", billId),
                  };
                // The tenant is passed as DBNull, so the upload date is looked up from the bill
                // alone.
                DataTable dtRevenueStartDate = NORROFEN.RevenueDAL.GetRevenueUploadDate(param, tran);
                // Thread-static and reset on every call, so concurrent cancellations on other
                // threads keep their own value.
                MigratedRevenueUploadDate = null;
                if (dtRevenueStartDate != null && dtRevenueStartDate.Rows.Count > 0)
                {
                    MigratedRevenueUploadDate = Convert.ToDateTime(dtRevenueStartDate.Rows[0]["revenuestartdate"]).Date;
                }


                // A bill with no revenue lines causes no writes and no exception.
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        int memberProductInfoId = 0;
                        int additionalPaymentId = 0;
                        DateTime activationDate = DateTime.Now;
                        // Example: row {IsMembershipBill 1, Id 57} gives memberProductInfoId 57
                        // and additionalPaymentId 0, while row {0, 9} gives 0 and 9; the id not
                        // chosen stays 0.
                        if (Convert.ToInt32(dt.Rows[i]["IsMembershipBill"]) == 1)
                        {
                            memberProductInfoId = Convert.ToInt32(dt.Rows[i]["Id"]);
                        }
                        else { additionalPaymentId = Convert.ToInt32(dt.Rows[i]["Id"]); }

                        // RevenueStartDate with the time dropped; the closed check compares it
                        // against MigratedRevenueUploadDate.
                        activationDate = Convert.ToDateTime(dt.Rows[i]["RevenueStartDate"]).Date;

                        // A fresh instance per line, so each line re-reads its own flags and
                        // tables.
                        BillCancelledRevenue brev = new BillCancelledRevenue(billId, memberProductInfoId, additionalPaymentId, userId, tran);


                        // Lines are handled in order. An exception on a later line is raised after
                        // the earlier lines' deletes have already been issued in the same
                        // transaction.
                        if ((brev.IsPosBill || brev.IsMembershipBill) && (!brev.IsBillCreatedFromTransfer && !brev.IsBillCreatedFromUpgrade))
                        {
                            if (brev.isRevenueClosedAgainstPosAndMembership(billId, memberProductInfoId, additionalPaymentId, activationDate, tran))
                            {
                                throw new Exception("Accounting period closed for the selected invoice date.");
                            }
                            param = new MySqlParameter[]{
                                new MySqlParameter("p_billid", billId),
                                  new MySqlParameter("p_memberproductinfoid", memberProductInfoId),
                                    new MySqlParameter("p_additionalpaymentid", additionalPaymentId)
                            };

                            int cnt = NORROFEN.RevenueDAL.DeleteRevenueAdditionalPaymentAndMembership(param, tran);
                        }
                        else
                        {
                            // Both sides are present, so the transfer or upgrade can be reversed.
                            if (brev.DT_TransferUpgradeTo.Rows.Count > 0 && brev.DT_TransferUpgradeFrom.Rows.Count > 0)
                            {
                                ////this transfer or upgrade bill from front end...has migration id 0
                                if (Convert.ToString(brev.DT_TransferUpgradeTo.Rows[0]["mepi_migrationid"]) == "0")
                                {

                                    int toBillid = Convert.ToInt32(brev.DT_TransferUpgradeTo.Rows[0]["billno"]);
                                    int toMemberProductInfoId = Convert.ToInt32(brev.DT_TransferUpgradeTo.Rows[0]["memberproductinfoid"]);
                                    DateTime toActivationDate = Convert.ToDateTime(brev.DT_TransferUpgradeTo.Rows[0]["activationdate"]).Date;
                                    // The destination check uses the destination's own bill,
                                    // member product and activation date, with 0 as the additional
                                    // payment id.
                                    if (brev.isRevenueClosedAgainstPosAndMembership(toBillid, toMemberProductInfoId, 0, toActivationDate, tran))
                                    {
                                        throw new Exception("Accounting period closed for the selected invoice date.");
                                    }

                                    if (brev.IsTransferFromMonthClosed())
                                    {
                                        throw new Exception("Accounting period closed for the selected invoice date.");
                                    }
                                    brev.RevereseAllMembershipTransfertoToTransferFrom();
                                }
                                else
                                {
                                    //If this is migrated membership then no need to delete transfer membership
                                    throw new Exception("Cancellation cannot be done on migrated memberships,which has upgrade and transfer memberships.");
                                }



                            }
                            else
                            {
                                // Only one side is present, so nothing is reversed. The line is
                                // refused only when a destination row has a migration id other
                                // than "0"; a DBNull id converts to an empty string and so is
                                // refused too.
                                if (brev.DT_TransferUpgradeTo != null && brev.DT_TransferUpgradeTo.Rows.Count > 0)
                                {
                                    ////this transfer or upgrade bill from front end...has migration id 0
                                    if (Convert.ToString(brev.DT_TransferUpgradeTo.Rows[0]["mepi_migrationid"]) != "0")
                                    {
                                        throw new Exception("Cancellation cannot be done on migrated memberships,which has upgrade and transfer memberships.");
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// checks whether revenue is closed for the bill, membership or additional payment, or lies before the migrated revenue upload date
        /// </summary>
        public bool isRevenueClosedAgainstPosAndMembership(int billId, int memberProductInfoId, int additionalPaymentId, DateTime activationDate, MySqlTransaction tran)
        {
            //If we have local rule to stop revenue fusion then no need to test bill rev
            if (System.Configuration.ConfigurationManager.AppSettings["disable_revenue_fusion"] == "1") return false;
            else
            {
                // Applies two rules in order: the procedure's Count above zero, then an activation
                // date before MigratedRevenueUploadDate. Example: with the upload date on the 1st
                // of a month, an activation on the 15th of the previous month is closed even when
                // Count is 0, while an activation on the 1st itself stays open.
                bool isClosed = false;
                MySqlParameter[] param = new MySqlParameter[]
                {
                new MySqlParameter("p_billid", billId),
                new MySqlParameter("p_memberproductinfoid", memberProductInfoId),
                new MySqlParameter("p_additionalpaymentid", additionalPaymentId),
                };

                DataTable dt = NORROFEN.RevenueDAL.GetRevenueClosedAgainstPosAndMembership(tran, param);
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (Convert.ToInt32(dt.Rows[0]["Count"]) > 0)
                    {
                        isClosed = true;
                        return isClosed;
                    }
                }

                if (MigratedRevenueUploadDate != null)
                {
                    if (activationDate.Date < MigratedRevenueUploadDate.Value)
                    {
                        isClosed = true;
                        return isClosed;
                    }
                }
                return isClosed;
            }
        }

        /// <summary>
        /// check if revenue closed of Transfer From Month
        /// </summary>
        public bool IsTransferFromMonthClosed()
        {

            //If we have local rule to stop revenue fusion then no need to test bill rev
            if (System.Configuration.ConfigurationManager.AppSettings["disable_revenue_fusion"] == "1") return false;
            else
            {
                // With source rows, the result comes from their flags. Without them, the transfer
                // date is compared with the upload date. ProcessRev calls this only after finding
                // source rows, so from there the date branch is not taken.
                bool isClosed = false;
                if (DT_TransferUpgradeFrom != null && DT_TransferUpgradeFrom.Rows.Count > 0)
                {
                    // Every source row's flag is checked; any closed row marks the month closed.
                    isClosed = DT_TransferUpgradeFrom.Rows.Cast<DataRow>().Any(r => Convert.ToBoolean(r["isrevenueclosed"]));
                }
                else
                {
                    //Transfer Upgrade From Revenue Not uploaded
                    if (TransferUpgradeDate < MigratedRevenueUploadDate.Value)
                    {
                        isClosed = true;

                    }
                }
                return isClosed;
            }
        }
        /// <summary>
        /// revrese membership transfer and upgrade membership if bill cancelled
        /// </summary>
        public void RevereseAllMembershipTransfertoToTransferFrom()
        {
            //If we have local rule to stop revenue fusion then no need to test bill rev
            if (System.Configuration.ConfigurationManager.AppSettings["disable_revenue_fusion"] == "1") return;
            else
            {
                // Makes one ReverseUpgradeAndTransferMembership call per source row, on the
                // transaction captured by the constructor. p_istransfer is 1 whenever the transfer
                // flag is set, so a bill flagged as both a transfer and an upgrade is sent as a
                // transfer.
                for (int i = 0; i < DT_TransferUpgradeFrom.Rows.Count; i++)
                {
                    int fromMemberProductinfo = Convert.ToInt32(DT_TransferUpgradeFrom.Rows[i]["transfer_Upgrade_from"]);
                    int toMemberProductinfo = Convert.ToInt32(DT_TransferUpgradeFrom.Rows[i]["transfer_Upgrade_to"]);
                    MySqlParameter[] param1 = new MySqlParameter[]{
                    new MySqlParameter("p_memberproductinfoidfrom", fromMemberProductinfo),
                    new MySqlParameter("p_memberproductinfoidto", toMemberProductinfo),
                    new MySqlParameter("p_istransfer", IsBillCreatedFromTransfer?1:0)
                                                              };
                    int cnt = RevenueDAL.ReverseUpgradeAndTransferMembership(param1, _Tran);
                }
            }
        }
    }
}
