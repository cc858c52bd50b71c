/*
 * Static business-layer calls for the member product upgrade flow. Most methods build
 * MySqlParameter arrays or positional argument lists and pass them either to UpgradeDAL or
 * straight to SqlHelper stored procedures and text SQL. Read methods open their own connection
 * from DataProvider inside a using block. Write methods take a caller-owned MySqlTransaction, so
 * the upgrade record, bill link, appointment move, revised amount and member status can commit or
 * roll back together under the caller's control. GetTotalTax reads the member's and tenant's
 * addresses to decide which tax lines apply before summing their percentages over an amount.
 */
using NORROFEN;
using System;
using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;
using CylaRio;
using Microsoft.ApplicationBlocks.Data;
using AldeRix.CylaRio;
using System.Linq;

namespace PRITANIX
{
    public class UpgradeBLL
    {

        #region GetMemberProducts
        /// <summary>
        /// For Load Member Revised Data
        /// </summary>
        public static List<MemberProduct> GetMemberProducts(int Memberid, int Tenantid)
        {
            return UpgradeDAL.GetMemberProducts(Memberid, Tenantid);
        }
        #endregion

        #region GetMemberPackage
        /// <summary>
        /// For Load Member Revised Data
        /// </summary>
        public static List<MemberPackage> GetMemberPackage(int Memberid, int Tenantid)
        {
            return UpgradeDAL.GetMemberPackage(Memberid, Tenantid);
        }
        #endregion

        #region GetUpgradeToProductsAndCampaign
        public static List<UpgradeToProductsAndCampaign> GetUpgradeToProductsAndCampaign(int Tenantid, DateTime UpgradeDate)
        {
            // The remaining UpgradeDAL arguments are filled with null, 0 and null, so only the
            // tenant and the upgrade date narrow the result.
            return UpgradeDAL.GetUpgradeToProductsAndCampaign(Tenantid, null, 0, null, UpgradeDate);
        }
        #endregion

        #region GetUpgradeToPackage
        public static List<UpgradeToPackage> GetUpgradeToPackage(int Tenantid, DateTime UpgradeDate)
        {
            // The same data-layer pattern as the product lookup, with null and 0 for the extra
            // arguments and only the tenant and date supplied.
            return UpgradeDAL.GetUpgradeToPackage(Tenantid, null, 0, UpgradeDate);
        }
        #endregion

        #region GetDetails_ofProduct_Revised
        public static DataTable GetDetails_ofProduct_Revised(int productid, decimal productamount, int tenantid, int prod_type, string upgrade_date)
        {
            DataTable datatable_product = new DataTable();

            DataView dv = new DataView();
            // The parameter names must match the stored procedure's declared parameters. The
            // upgrade date is passed as the caller's string, so its format is up to the caller.
            dv = UpgradeDAL.GetDetails_ofProduct_forUpgrade(new MySqlParameter[] {
                new MySqlParameter("p_productid", productid),
                new MySqlParameter("p_productamount", productamount),
                new MySqlParameter("p_tenantid", tenantid),
                new MySqlParameter("par_prod_type", prod_type),
                new MySqlParameter("p_upgrade_date", upgrade_date)
                }).DefaultView;
            // This keeps only rows whose prod_StandAlone_info is true and whose ContractType is
            // not 1. Both columns must exist in the returned table, or the filter expression
            // fails.
            dv.RowFilter = "prod_StandAlone_info=true and ContractType <> 1";
            // ToTable copies only the filtered rows into a new DataTable, replacing the empty
            // table created above, so the caller gets a result detached from the view.
            datatable_product = dv.ToTable();

            return datatable_product;
        }
        #endregion

        public static DataTable getAllCenter_forddl(int userid, int companyid)
        {
            MySqlParameter[] param = new MySqlParameter[2];
            param[0] = new MySqlParameter("p_comp_CompanyID", companyid);
            param[1] = new MySqlParameter("p_userid", userid);
            return UpgradeDAL.getAllCenter_forddl(param);

        }


        #region To get prodType based on tenantid
        public static DataTable getallProd_type_bytenantid(int tenantid)
        {
            MySqlParameter[] param = new MySqlParameter[1];
            // The tenant id is sent under the company-id parameter name p_comp_CompanyID, the same
            // name getAllCenter_forddl uses for its companyid.
            param[0] = new MySqlParameter("p_comp_CompanyID", tenantid);
            return UpgradeDAL.getallProd_type_bytenantid(param);
        }
        #endregion

        #region Check OverLapping Product
        public static DataTable CheckOverLappingProducts(UpgradeCart cart, SelectedProduct Selectedprod, int tenantid,bool Centraized)
        {
            // @activationto is the activation date itself when Prod_ValidDays is null or 1.
            // Otherwise it is the activation date plus that many days; for example, an activation
            // on 10 January with 30 valid days gives 9 February.
            MySqlParameter[] param = new MySqlParameter[] { 
                new MySqlParameter("@MemberProductinfoid",Selectedprod.Mepi_memberProductInfoId),
                new MySqlParameter("@Memberid",Selectedprod.mepi_memberId),
                new MySqlParameter("@activationfrom",Selectedprod.mepi_ActivationDate),
                new MySqlParameter("@activationto",cart.Prod_ValidDays==null || cart.Prod_ValidDays==1? Convert.ToDateTime(Selectedprod.mepi_ActivationDate):Convert.ToDateTime(Selectedprod.mepi_ActivationDate).AddDays(Convert.ToDouble(cart.Prod_ValidDays))),
                new MySqlParameter("@mepi_prodtype",cart.Prod_Type),
                new MySqlParameter("@tenantid",tenantid)
            };
            using (MySqlConnection myConnection = DataProvider.GetConnection())
            {
                // Centraized chooses between two stored procedures that take the same parameter
                // list. Only the first table of the returned dataset is handed back.
                string sp = Centraized ? "PROC_CHECKDUPLICATEFORPRODUCT_Centralization" : "PROC_CHECKDUPLICATEFORPRODUCT";
                return SqlHelper.ExecuteDataset(myConnection, sp, param).Tables[0];
            }

        }
        #endregion

        #region Check Future Dated Freeze
        public static DataTable CheckFutureDatedfreez(int memberid, int mepiid, DateTime createddate)
        {
            // The single mepiid is sent under the plural parameter name p_Memberproductinfoids,
            // and createddate is the reference date for the freeze check.
            MySqlParameter[] param = new MySqlParameter[]{new MySqlParameter("p_MemberId",memberid),
                new MySqlParameter("p_Memberproductinfoids",mepiid),   
                new MySqlParameter("p_CreatedDate",createddate)
            };
            using (MySqlConnection myConnection = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(myConnection, "CheckFutureDatedFreeze_Upgrade", param).Tables[0];
            }

        }
        #endregion

        #region Update Member Status
        public static int UpdateMemberStatus(MySqlTransaction tran, int memberid)
        {
            // This is plain SQL run on the caller's transaction, setting meco_type to 'member' for
            // the row whose meco_commonId equals memberid. The result is the affected row count,
            // which is 0 when no row matches.
            string sqlupdate = @"Update gym_MemberCommon set meco_type = 'member' where meco_commonId = @mecoid";
            return SqlHelper.ExecuteNonQuery(tran, CommandType.Text, sqlupdate,
                new MySqlParameter("@mecoid", memberid));
        }
        #endregion

        #region Save Bill Link Value
        public static void SaveBillLink_Value(MySqlTransaction tran, int tenantid, int mepiid, int billid)
        {
            // Columns added by name alone default to the string type, so the three ids are stored
            // as text in this single-row table before it is handed to Payment.Save_BillLink with
            // the caller's transaction.
            DataTable datatable_billlink = new DataTable();
            datatable_billlink.Columns.Add("Libi_TenantId");
            datatable_billlink.Columns.Add("Libi_memberProductInfoId");
            datatable_billlink.Columns.Add("Libi_BillingId");

            DataRow dr = datatable_billlink.NewRow();
            dr["Libi_TenantId"] = tenantid;
            dr["Libi_memberProductInfoId"] = mepiid;
            dr["Libi_BillingId"] = billid;
            datatable_billlink.Rows.Add(dr);

            Payment.Save_BillLink(tran, datatable_billlink);
        }
        #endregion

        #region Save Upgrade
        /// <summary>
        /// This records one upgrade from one member product to another through gym_upgrade_Insert.
        /// IsStandard selects Upgrade_Type.STANDARD, and false selects ADJUSTMENT. billedat is sent
        /// as a string, and the method returns the affected row count.
        /// </summary>
        public static int SaveUpgrade(MySqlTransaction tran, int tenantid, int updg_MemberProductInfoFrom, int updg_MemberProductInfoTo, DateTime updg_UpgradeDate, DateTime updg_CreatedDate, int updg_CreatedBy, int updg_memberId, bool IsStandard, string billedat)
        {
            MySqlParameter[] parm = new MySqlParameter[] {
            new MySqlParameter("upgd_TenantId", tenantid),
            new MySqlParameter("updg_MemberProductInfoFrom", updg_MemberProductInfoFrom),
            new MySqlParameter("updg_MemberProductInfoTo", updg_MemberProductInfoTo),
            new MySqlParameter("updg_UpgradeDate", updg_UpgradeDate),
            new MySqlParameter("updg_CreatedDate", updg_CreatedDate),
            new MySqlParameter("updg_CreatedBy", updg_CreatedBy),
            new MySqlParameter("updg_memberId", updg_memberId),
            new MySqlParameter("par_updg_upgradetype",(IsStandard==true)?Upgrade_Type.STANDARD:Upgrade_Type.ADJUSTMENT),
            new MySqlParameter("par_Updg_Billed_At_Center", billedat),
        };

            return SqlHelper.ExecuteNonQuery(tran, "gym_upgrade_Insert", parm);

        }

        /// <summary>
        /// This overload handles several member products: each array is joined with commas, so a
        /// from list of "12" and "15" is sent as "12,15". The billing center is sent as an int
        /// rather than a string, to the same stored procedure.
        /// </summary>
        public static int SaveUpgrade(MySqlTransaction tran, int tenantid, string[] updg_MemberProductInfoFrom, string[] updg_MemberProductInfoTo, DateTime updg_UpgradeDate, DateTime updg_CreatedDate, int updg_CreatedBy, int updg_memberId, bool IsStandard, int billatid)
        {
            MySqlParameter[] parm = new MySqlParameter[] {
            new MySqlParameter("upgd_TenantId", tenantid),
            new MySqlParameter("updg_MemberProductInfoFrom", string.Join(",", updg_MemberProductInfoFrom)),
            new MySqlParameter("updg_MemberProductInfoTo", string.Join(",", updg_MemberProductInfoTo)),
            new MySqlParameter("updg_UpgradeDate", updg_UpgradeDate),
            new MySqlParameter("updg_CreatedDate", updg_CreatedDate),
            new MySqlParameter("updg_CreatedBy", updg_CreatedBy),
            new MySqlParameter("updg_memberId", updg_memberId),
            new MySqlParameter("par_updg_upgradetype",(IsStandard==true)?Upgrade_Type.STANDARD:Upgrade_Type.ADJUSTMENT),
            new MySqlParameter("par_Updg_Billed_At_Center", billatid)
        };

            return SqlHelper.ExecuteNonQuery(tran, "gym_upgrade_Insert", parm);

        }
        #endregion

        #region Save appoint update
        public static int SaveAppointmentUpdate(MySqlTransaction tran, int MemberProductinfoidFrom, int MemberProductinfoidTo, int userid, DateTime updateddate)
        {

            // The four parameters pass the from and to member product ids plus the user and time
            // of the change to PROC_UPGRADE_APPOINTMENTDATA, inside the caller's transaction.
            MySqlParameter[] parm = new MySqlParameter[4];

            parm[0] = new MySqlParameter("@UpdatedBy", userid);
            parm[1] = new MySqlParameter("@UpdatedDate", updateddate);
            parm[2] = new MySqlParameter("@FromId", MemberProductinfoidFrom);
            parm[3] = new MySqlParameter("@TOId", MemberProductinfoidTo);

            return SqlHelper.ExecuteNonQuery(tran, "PROC_UPGRADE_APPOINTMENTDATA", parm);
        }
        #endregion

        #region Update Mepi ReviseActual Amount

        public static int UpdateMepiReviseActualAmount(MySqlTransaction tran, int memberProductinfoIdTo, decimal actualRevisedAmount)
        {
            int no_rows_aff = 0;
            MySqlParameter[] parm = new MySqlParameter[2];
            parm[0] = new MySqlParameter("p_memberProductinfoIdTo", memberProductinfoIdTo);
            parm[1] = new MySqlParameter("p_actualRevisedAmount", actualRevisedAmount);
            // The update is delegated to UpgradeDAL with the caller's transaction, and its
            // affected row count is returned unchanged.
            no_rows_aff = UpgradeDAL.UpdateMepiReviseActualAmount(tran, parm);
            return no_rows_aff;
        }
        #endregion

        #region Get Tax Values
        /// <summary>
        /// The result sums ActualAmount times percent divided by 100 over the tax lines left after
        /// location filtering. When the tenant's compliance is india, IGST is dropped if the
        /// countries differ or if both country and state match. CGST and SGST are dropped if the
        /// country matches but the state differs. Example: an amount of 1000 with CGST 9 and SGST 9
        /// for a same-state member gives 90 + 90 = 180.
        /// </summary>
        public static decimal GetTotalTax(decimal ActualAmount, TaxDetails[] taxdetails, int memberid, int tenantid)
        {
            decimal totaltax = 0;
            string compliance;
            int memberCountry = 0;
            int CompanyCountry = 0;
            int memberState = 0;
            int CompanyState = 0;
            DataTable datatable_member = new DataTable();
            DataTable datatable_company = new DataTable();

            using (MySqlConnection myCon = DataProvider.GetConnection())
            {
                // The member and tenant rows are fetched with positional arguments on separate
                // connections, each closed when its using block ends.
                datatable_member = SqlHelper.ExecuteDataset(myCon, "Gym_MemberCommon_Get_Data", new object[] { memberid, tenantid }).Tables[0];
            }
            using (MySqlConnection myCon = DataProvider.GetConnection())
            {
                datatable_company = SqlHelper.ExecuteDataset(myCon, "proc_GetTenant_ById", new object[] { tenantid }).Tables[0];
            }
            // With no member row, country and state stay 0 and are compared against the tenant's
            // values as they are.
            if (datatable_member.Rows.Count > 0)
            {
                memberCountry = Convert.ToInt32(datatable_member.Rows[0]["meco_addrCountry"]);
                memberState = Convert.ToInt32(datatable_member.Rows[0]["meco_addrState"]);
            }

            if (datatable_company.Rows.Count > 0)
            {
                // The compliance name is lowercased, so any casing of india takes the
                // location-based filtering.
                compliance = Convert.ToString(datatable_company.Rows[0]["ComplainceName"]).ToLower();
                CompanyCountry = Convert.ToInt32(datatable_company.Rows[0]["tent_Country"]);
                CompanyState = Convert.ToInt32(datatable_company.Rows[0]["tent_State"]);

                if (compliance == "india")
                {
                    if (memberCountry != CompanyCountry)
                    {
                        if (taxdetails != null)
                        {
                            // SingleOrDefault throws if more than one line has taxtype IGST. With
                            // no such line it returns null, and the array is kept as it is.
                            TaxDetails itemToRemove = taxdetails.SingleOrDefault(r => r.taxtype == "IGST");
                            if (itemToRemove != null)
                            {
                                // Only the local parameter is reassigned to a new array without
                                // that line, so the caller's array keeps all its entries.
                                taxdetails = taxdetails.Where(val => val != itemToRemove).ToArray();
                            }
                        }
                    }
                    else
                    {
                        if (memberState == CompanyState)
                        {
                            if (taxdetails != null)
                            {
                                TaxDetails itemToRemove = taxdetails.SingleOrDefault(r => r.taxtype == "IGST");
                                if (itemToRemove != null)
                                {
                                    taxdetails = taxdetails.Where(val => val != itemToRemove).ToArray();
                                }
                            }
                        }
                        else
                        {
                            if (taxdetails != null)
                            {
                                // Every line except CGST and SGST is kept, so IGST and any other
                                // tax type still count.
                                taxdetails = taxdetails.Where(r => r.taxtype != "CGST" && r.taxtype != "SGST").ToArray();
                            }
                        }
                    }
                }
            }
            // A null taxdetails, or one emptied by filtering, gives a total of 0.
            if (taxdetails != null)
            {
                foreach (TaxDetails taxdetail in taxdetails)
                {
                    totaltax = totaltax + ((ActualAmount * taxdetail.percent) / 100);
                }
            }
            return totaltax;
        }
        #endregion

    }
}
