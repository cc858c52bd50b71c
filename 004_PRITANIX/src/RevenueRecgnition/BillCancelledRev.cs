/*
 * Reverses revenue bookings when a bill is cancelled, doing every read and write inside the
 * caller's MySQL transaction. The private constructor loads the bill's flags and two
 * transfer/upgrade tables from one stored procedure. The static ProcessRev then picks a path from
 * those flags. A plain POS or membership bill has its revenue rows deleted after a closed-period
 * check. A bill made by a transfer or upgrade is checked against the destination bill and every
 * source row, and then each source/destination pair is reversed. A closed period raises an
 * exception before any write is issued.
 */
using System;
using System.Data;
using NORROFEN;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace PRITANIX.RevenueRecgnition
{
    public class BillCancelledRev
    {
        /// <summary>
        /// Stored procedure names, passed to SqlHelper as command text together with the
        /// transaction.
        /// </summary>
        const string Proc_GetRevDetails_BillCancelled = "Proc_GetRevDetails_BillCancelled";
        const string Proc_GetRevenueClosedOrNot_AdditionalPayment_Membership = "Proc_GetRevenueClosedOrNot_AdditionalPayment_Membership";
        const string Proc_DeleteRevenue_AdditionalPayment_Membership = "Proc_DeleteRevenue_AdditionalPayment_Membership";
        const string Proc_GetRevClosed_Transfer_Upgrade = "Proc_GetRevClosed_Transfer_Upgrade";
        const string proc_Insert_Delete_Transfer_Upgrade_Rev = "proc_Insert_Delete_Transfer_Upgrade_Rev";

        /// <summary>
        /// Flags read from the first row of the first result table; any non-zero value counts as
        /// true, so 2 or -1 also set them.
        /// </summary>
        private bool IsPosBill { get; set; }
        private bool IsMembershipBill { get; set; }
        private bool IsBillCreatedFromTransfer { get; set; }
        private bool IsBillCreatedFromUpgrade { get; set; }
        /// <summary>
        /// Second and third result tables. The first holds the source rows, each with
        /// isrevenueclosed and the from/to member product ids; the second holds the destination
        /// rows, of which only the first row's billno is used.
        /// </summary>
        private DataTable DT_TransferUpgradeFrom { get; set; }
        private DataTable DT_TransferUpgradeTo { get; set; }
        /// <summary>
        /// Kept so that RevereseAllMembershipTransfertoToTransferFrom writes in the same
        /// transaction the constructor read from.
        /// </summary>
        private MySqlTransaction _Tran { get; set; }

        /// <summary>
        /// If the procedure returns no tables, every flag stays false and both DataTables stay
        /// null.
        /// </summary>
        private BillCancelledRev(int billId, int userId, MySqlTransaction tran)
        {
            MySqlParameter[] param = new MySqlParameter[]{
                new MySqlParameter("p_billid", billId)
            };

            DataSet ds = SqlHelper.ExecuteDataset(tran, Proc_GetRevDetails_BillCancelled, param);
            _Tran = tran;
            if (ds.Tables.Count > 0)
            {
                DataTable dt_1 = ds.Tables[0];
                IsPosBill = Convert.ToInt32(dt_1.Rows[0]["IsPosBill"]) == 0 ? false : true;
                IsMembershipBill = Convert.ToInt32(dt_1.Rows[0]["IsMemberShipBill"]) == 0 ? false : true;
                IsBillCreatedFromTransfer = Convert.ToInt32(dt_1.Rows[0]["IsBillCreatedFromTransfer"]) == 0 ? false : true;
                IsBillCreatedFromUpgrade = Convert.ToInt32(dt_1.Rows[0]["IsBillCreatedFromUpgrade"]) == 0 ? false : true;
                DT_TransferUpgradeFrom = ds.Tables[1];
                DT_TransferUpgradeTo = ds.Tables[2];
            }
        }

        /// <summary>
        /// The instance only carries state for this one call. Example: a membership bill with
        /// IsBillCreatedFromUpgrade = 1 skips the direct delete and takes the transfer/upgrade
        /// branch, even though IsMembershipBill is true.
        /// </summary>
        public static void ProcessRev(int billId, int userId, MySqlTransaction tran)
        {

            BillCancelledRev brev = new BillCancelledRev(billId, userId, tran);

            if ((brev.IsPosBill || brev.IsMembershipBill)
                && (!brev.IsBillCreatedFromTransfer && !brev.IsBillCreatedFromUpgrade))
            {
                if (brev.isRevenueClosedAgainstPosAndMembership(billId, tran))
                {
                    throw new Exception("Accounting period closed for the selected invoice date.");
                }
                MySqlParameter[] param = new MySqlParameter[]{
                    new MySqlParameter("p_billid", billId)
                };

                int cnt = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_DeleteRevenue_AdditionalPayment_Membership, param));
            }
            else
            {
                // Both tables must have rows; if either is empty, the bill is passed over with no
                // write and no error.
                if (brev.DT_TransferUpgradeTo.Rows.Count > 0 && brev.DT_TransferUpgradeFrom.Rows.Count > 0)
                {

                    // For a transfer or upgrade, the closed check runs against the destination
                    // bill number rather than the cancelled billId.
                    int toBillid = Convert.ToInt32(brev.DT_TransferUpgradeTo.Rows[0]["billno"]);

                    if (brev.isRevenueClosedAgainstPosAndMembership(toBillid, tran))
                    {
                        throw new Exception("Accounting period closed for the selected invoice date.");
                    }

                    if (brev.IsTransferFromMonthClosed())
                    {
                        throw new Exception("Accounting period closed for the selected invoice date.");
                    }
                    brev.RevereseAllMembershipTransfertoToTransferFrom();

                }
            }
        }
        /// <summary>
        /// The bill counts as closed when the first row's Count is above zero. Example: Count 2
        /// gives true, while Count 0 or an empty table gives false.
        /// </summary>
        public bool isRevenueClosedAgainstPosAndMembership(int billId, MySqlTransaction tran)
        {
            bool isClosed = false;
            MySqlParameter[] param = new MySqlParameter[]{
                    new MySqlParameter("p_billid", billId)
                };

            DataTable dt;
            dt = SqlHelper.ExecuteDataset(tran, Proc_GetRevenueClosedOrNot_AdditionalPayment_Membership, param).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (Convert.ToInt32(dt.Rows[0]["Count"]) > 0)
                {
                    isClosed = true;
                }
            }
            return isClosed;
        }

        /// <summary>
        /// Stops at the first source row whose isrevenueclosed converts to true; an empty table
        /// returns false.
        /// </summary>
        public bool IsTransferFromMonthClosed()
        {
            bool isClosed = false;
            for (int i = 0; i < DT_TransferUpgradeFrom.Rows.Count; i++)
            {
                isClosed = Convert.ToBoolean(DT_TransferUpgradeFrom.Rows[i]["isrevenueclosed"]);
                if (isClosed)
                {
                    break;
                }
            }

            return isClosed;
        }

        /// <summary>
        /// Makes one procedure call per source row, passing that row's from and to ids;
        /// p_istransfer is 1 for a transfer bill and 0 otherwise.
        /// </summary>
        public void RevereseAllMembershipTransfertoToTransferFrom()
        {
            for (int i = 0; i < DT_TransferUpgradeFrom.Rows.Count; i++)
            {
                int fromMemberProductinfo = Convert.ToInt32(DT_TransferUpgradeFrom.Rows[i]["transfer_Upgrade_from"]);
                int toMemberProductinfo = Convert.ToInt32(DT_TransferUpgradeFrom.Rows[i]["transfer_Upgrade_to"]);
                MySqlParameter[] param = new MySqlParameter[]{
                    new MySqlParameter("p_memberproductinfoidfrom", fromMemberProductinfo),
                    new MySqlParameter("p_memberproductinfoidto", toMemberProductinfo),
                    new MySqlParameter("p_istransfer", IsBillCreatedFromTransfer ? 1 : 0)
                };

                int cnt = Convert.ToInt32(SqlHelper.ExecuteScalar(_Tran, proc_Insert_Delete_Transfer_Upgrade_Rev, param));

            }
        }

    }
}
