/*
 * Forwards centralized-club queries and access-list changes to NORROFEN.CentralizedClubDAL. Most
 * methods pass a caller-built parameter array through unchanged. Get_Billing_ClubAccess and
 * GetStatusforEmailGroup build their own parameters from plain ids. Get_Billing_ClubAccess is the
 * access check that the write-off code reads as two flags in row 0.
 */
using System;
using System.Data;
using NORROFEN;
using MySql.Data.MySqlClient;
using System.Web;

namespace PRITANIX
{
    public class CentralizedClubBll
    {
        public static DataTable GetUserData(MySqlParameter[] param)
        {
            return NORROFEN.CentralizedClubDAL.GetUserClubAccess(param);
        }

        public static DataTable Get_ClubbyTenant(MySqlParameter[] param)
        {
            return NORROFEN.CentralizedClubDAL.Get_ClubbyTenant(param);
        }

        public static DataTable Get_UserAccesstoClub(MySqlParameter[] param)
        {
            return NORROFEN.CentralizedClubDAL.Get_Useraccesstoclub(param);
        }

        public static DataTable Get_Billing_ClubAccess(string billId, string tenantId, string userId)
        {
            MySqlParameter[] param = new MySqlParameter[3];
            param[0] = new MySqlParameter("@billind", billId);
            param[1] = new MySqlParameter("@Tenantid", tenantId);
            param[2] = new MySqlParameter("@Userid", userId);
            return NORROFEN.CentralizedClubDAL.Get_Billing_ClubAccess(param);
        }
        /// <summary>
        /// Delete and insert take the caller's transaction, so both can be committed or dropped
        /// together.
        /// </summary>
        public static int CentUserclubaccess_Delete(MySqlTransaction tran, MySqlParameter[] param)
        {
            return CentralizedClubDAL.CentUserclubaccess_Delete(tran, param);
        }

        public static int CentUserclubaccess_Insert(MySqlTransaction tran, MySqlParameter[] param)
        {
            return CentralizedClubDAL.CentuserClubAccess_Insert(tran, param);
        }

        public static DataTable Get_centClubInfo_ByTenant(MySqlParameter[] param)
        {
            return NORROFEN.CentralizedClubDAL.centClubInfo_GetByTenant(param);
        }

        public static DataTable Get_ClubNamebyId(string clubid)
        {
            return NORROFEN.CentralizedClubDAL.Get_ClubNameById(clubid);
        }
        
        public static DataTable GetStatusforEmailGroup(string billid)
        {
            MySqlParameter[] param = new MySqlParameter[1];
            // The bill id is parsed here, so a non-numeric or empty id throws FormatException
            // before any query runs.
            param[0] = new MySqlParameter("@BillID", Convert.ToInt32(billid));
            return CentralizedClubDAL.GetStatusforEmailGroup(param);
        }
    }
}
