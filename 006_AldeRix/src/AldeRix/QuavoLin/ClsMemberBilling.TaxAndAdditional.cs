/*
 * Works out the total tax on a member bill and saves its additional payments and stock issues
 * inside the shared transaction `tran`. getTotalTax reads the member's and tenant's country and
 * state. When the tenant's compliance name is "india", it removes IGST or CGST/SGST entries from
 * each item's taxdetails, then adds up per-item tax through caluclateTaxSingleProduct. That
 * pruning changes the shared EntMemberships and EntAdditionalPayments arrays, so
 * SaveAdditionalPayment, which copies each payment's taxdetails into _dtAdditonalPaymentTaxTable,
 * saves whatever entries remain at the time it runs. SaveOutwardStock turns the stock-bearing
 * additional payments into one batch of outward stock rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using MySql.Data.MySqlClient;
using AldeRix.VelneVik;
using AldeRix.CylaRio;

namespace AldeRix.QuavoLin
{
 public partial class ClsMemberBilling
    {
     /// <summary>
     /// Returns the summed tax across memberships and additional payments, and may first remove tax
     /// entries from their taxdetails lists in place. The removal persists on the shared arrays
     /// after the method returns.
     /// </summary>
     private decimal getTotalTax(int memberid,int tenantid)
     {

       

         decimal tax;

         tax = 0;
         string complaint = "";
         int memberCountry = 0;
         int tenantCountry = 0;

         int memberstate = 0;
         int tenantstate = 0;

         // Both stored procedures run on the open transaction. Only the first row of each result
         // is read.
         DataTable dtmembertentant = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(tran, "Gym_MemberCommon_Get_Data", memberid, tenantid).Tables[0];
         DataTable dttenanTable = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(tran, "proc_GetTenant_ById", tenantid).Tables[0];       

         // If either lookup returns no rows, country and state stay 0, and complaint stays empty,
         // so the India branch is skipped.
         if (dtmembertentant.Rows.Count > 0)
         {
             memberCountry = Convert.ToInt32(dtmembertentant.Rows[0]["meco_addrCountry"]);
             memberstate= Convert.ToInt32(dtmembertentant.Rows[0]["meco_addrState"]);
         }
         if (dttenanTable.Rows.Count > 0)
         {
             // The compliance name is lowercased, so "India" or "INDIA" also match the check
             // below.
             complaint = Convert.ToString(dttenanTable.Rows[0]["ComplainceName"]).ToLower();
             tenantCountry = Convert.ToInt32(dttenanTable.Rows[0]["tent_Country"]);
             tenantstate = Convert.ToInt32(dttenanTable.Rows[0]["tent_State"]);

         }

         // For any other compliance name, no entries are removed and every listed tax is summed as
         // it stands.
         if (complaint == "india")
         {

             // Different countries: the single IGST entry is dropped from each item, and CGST and
             // SGST are left in place.
             if (memberCountry != tenantCountry)
             {
                 #region remove igst tax for memberships

                 // On "pos" bills, membership tax lists are neither pruned nor summed here; only
                 // additional payments are handled.
                 if (BillType != "pos")
                 {
                 for (int i = 0; i <= EntMemberships.Length - 1; i++)
                 {
                     if (EntMemberships[i].taxdetails != null)
                     {
                         // SingleOrDefault throws InvalidOperationException if a list holds more
                         // than one IGST entry. At most one entry is removed per item.
                         TaxDetails entity1 = EntMemberships[i].taxdetails.SingleOrDefault(r => (r.taxtype == "IGST"));

                         if (entity1 != null)
                         {
                             EntMemberships[i].taxdetails.Remove(entity1);
                         }
                     }  
                 }
                 }
                #endregion

                 #region remove igst for addtional payments
                 // EntAdditionalPayments may be null, unlike EntMemberships, which is indexed
                 // without a check.
                 if (EntAdditionalPayments!=null)
                 {
                 for (int i = 0; i <EntAdditionalPayments.Length; i++)
                 {
                     if (EntAdditionalPayments[i].taxdetails != null)
                     {
                         TaxDetails entity1 = EntAdditionalPayments[i].taxdetails.SingleOrDefault(r => (r.taxtype == "IGST"));

                         if (entity1 != null)
                         {
                             EntAdditionalPayments[i].taxdetails.Remove(entity1);
                         }
                      
                     }
                 
                 }
                 }
                 #endregion
             }
             else
             {

                 // Same country and same state: IGST is removed exactly as in the
                 // different-country branch.
                 if (memberstate == tenantstate)
                 {
                     if (BillType != "pos")
                     {
                     for (int i = 0; i <= EntMemberships.Length - 1; i++)
                     {
                         if (EntMemberships[i].taxdetails != null)
                         {
                             TaxDetails entity1 = EntMemberships[i].taxdetails.SingleOrDefault(r => (r.taxtype == "IGST"));
                             if (entity1 != null)
                             {
                                 EntMemberships[i].taxdetails.Remove(entity1);
                             }
                         }
                     }
                     }
                    
                     if (EntAdditionalPayments != null)
                     {
                         for (int i = 0; i < EntAdditionalPayments.Length; i++)
                         {
                             if (EntAdditionalPayments[i].taxdetails != null)
                             {
                                 TaxDetails entity1 = EntAdditionalPayments[i].taxdetails.SingleOrDefault(r => (r.taxtype == "IGST"));

                                 if (entity1 != null)
                                 {
                                     EntAdditionalPayments[i].taxdetails.Remove(entity1);
                                 }

                             }

                         }
                     }

                   

                 }
                 else
                 {
                     // Same country, different state: CGST and SGST are filtered out instead. For
                     // example, [CGST 9, SGST 9, IGST 18] becomes [IGST 18]. Unlike Remove, this
                     // assigns a new list to taxdetails.
                     if (BillType != "pos")
                     {
                     for (int i = 0; i <= EntMemberships.Length - 1; i++)
                     {
                         if (EntMemberships[i].taxdetails != null)
                         {
                             EntMemberships[i].taxdetails = EntMemberships[i].taxdetails.Where(r => r.taxtype != "CGST" && r.taxtype != "SGST")
                                                                                 .ToList();
                         }
                     }
                     }
                     if (EntAdditionalPayments != null)
                     {
                         for (int i = 0; i < EntAdditionalPayments.Length; i++)
                         {
                             if (EntAdditionalPayments[i].taxdetails != null)
                             {
                                 EntAdditionalPayments[i].taxdetails = EntAdditionalPayments[i].taxdetails.Where(r => r.taxtype != "CGST" && r.taxtype != "SGST")
                                                                                 .ToList();
                             }

                         }
                     }
                 }
                

             }
         }

         #region Total Memebership Tax

         // Each remaining tax entry is computed and rounded on its own and then added, rather than
         // combining the percentages first.
         if (BillType != "pos")
         {
         for (int i = 0; i <= EntMemberships.Length - 1; i++)
         {

             if (EntMemberships[i].taxdetails != null)
             {
                 foreach (TaxDetails tx in EntMemberships[i].taxdetails)
                 {
                     // The membership amount is rounded to posdecimal before taxing. With
                     // "1000.456" and posdecimal 2, the amount becomes 1000.46, and a 9% entry
                     // adds 90.04. An empty or null amount counts as 0.
                     string memadjustedamt = (EntMemberships[i].Mepi_ActualAmount == "" || EntMemberships[i].Mepi_ActualAmount == null) ? "0" : Convert.ToString(Math.Round(Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount), posdecimal));
                     tax = tax + caluclateTaxSingleProduct(Convert.ToDecimal(memadjustedamt),
                         tx.percent);
                 }

             }



         }
         }

         #endregion



         #region additional payment total tax

         if (EntAdditionalPayments != null)
         {
             for (int i = 0; i < EntAdditionalPayments.Length; i++)
             {

                 if (EntAdditionalPayments[i].taxdetails != null)
                 {
                     foreach (TaxDetails tx in EntAdditionalPayments[i].taxdetails)
                     {
                         // Additional payment amounts are not pre-rounded; an empty or null comute
                         // amount gives zero tax.
                         tax = tax + caluclateTaxSingleProduct(
                             EntAdditionalPayments[i].adpy_comuteAmount == "" || EntAdditionalPayments[i].adpy_comuteAmount == null ? 0 : Convert.ToDecimal(EntAdditionalPayments[i].adpy_comuteAmount),
                             tx.percent);
                     }

                 }



             }
         }
         #endregion

         return tax;

     }



     public decimal caluclateTaxSingleProduct(decimal ProductCost, decimal Percent)
     {
         // Uses Math.Round's default to-even rounding at posdecimal places. For example, 250 at
         // 18% with posdecimal 2 gives 45.00, and a raw 2.345 rounds to 2.34.
         return Math.Round((ProductCost) * Percent / 100, posdecimal);

     }

     /// <summary>
     /// Saves each additional payment row by row, queues its tax rows, and returns the new ids in
     /// the same order as EntAdditionalPayments. It returns an empty array when nothing is saved.
     /// </summary>
     public int[] SaveAdditionalPayment()
     {
         int[] id = new int[] { };
         try
         {
             if (this.EntAdditionalPayments != null)
             {



                 // Saving is skipped when the first entry is named "defaultadditionalpayments" or
                 // when AddAdditionalpaymentamt is false, even if later entries differ.
                 if (this.EntAdditionalPayments.Length > 0 && this.EntAdditionalPayments[0].adpy_Name != "defaultadditionalpayments" && this.AddAdditionalpaymentamt==true)
                 {

                     // Only the first payment's name decides the prepaid flag. The comparison is
                     // case-insensitive.
                     IsPrepaidDepostAmount = (this.EntAdditionalPayments[0].adpy_Name.ToLower() == "digital wallet deposit amount" ? true : false);

                     id = new int[this.EntAdditionalPayments.Length];


                     // This staging table holds exactly one row per save call. It is cleared at
                     // the end of each loop pass.
                     DataTable dt = new DataTable();
                     dt.Columns.Add("adpy_tenantId");
                     dt.Columns.Add("adpy_BillNo");
                     dt.Columns.Add("adpy_Name");
                     dt.Columns.Add("adpy_Type");
                     dt.Columns.Add("adpy_comuteType");
                     dt.Columns.Add("adpy_comuteAmount");
                     dt.Columns.Add("adpy_multiplicity");
                     dt.Columns.Add("adpy_status");
                     dt.Columns.Add("adpy_MemberProductGroupID");
                     dt.Columns.Add("adpy_description");
                     dt.Columns.Add("adpy_ServiceOwner");
                     dt.Columns.Add("adpy_RateServices");
                     dt.Columns.Add("adpy_Comments");
                     dt.Columns.Add("adpy_discount");
                     dt.Columns.Add("adpy_Purchasedate");



                     for (int i = 0; i < this.EntAdditionalPayments.Length; i++)
                     {
                         DataRow dr = dt.NewRow();


                         dr["adpy_tenantId"] = this.Tenantid;
                         dr["adpy_BillNo"] = this.Ins_BillingId;
                         dr["adpy_name"] = EntAdditionalPayments[i].adpy_Name;
                         dr["adpy_Type"] = EntAdditionalPayments[i].adpy_Type;
                         dr["adpy_comuteType"] = EntAdditionalPayments[i].adpy_comuteType;
                         // An empty or null amount is stored as "0". The tax value below reads
                         // this stored value, so such rows get zero tax.
                         dr["adpy_comuteAmount"] = (EntAdditionalPayments[i].adpy_comuteAmount == "" || EntAdditionalPayments[i].adpy_comuteAmount == null) ? "0" : EntAdditionalPayments[i].adpy_comuteAmount;
                         dr["adpy_multiplicity"] = EntAdditionalPayments[i].adpy_multiplicity;
                         dr["adpy_status"] = "Available";
                         dr["adpy_MemberProductGroupID"] = this.Groupid;
                         dr["adpy_Description"] = EntAdditionalPayments[i].adpy_description;
                         dr["adpy_ServiceOwner"] = EntAdditionalPayments[i].adpy_ServiceOwner;
                         // "-1" means nothing was chosen, so null is written instead of the value.
                         // Comments below follow the same rule.
                         if (EntAdditionalPayments[i].adpy_RateServices == "-1")
                         {
                             dr["adpy_RateServices"] = null;
                         }
                         else
                         {
                             dr["adpy_RateServices"] = EntAdditionalPayments[i].adpy_RateServices;

                         }
                         if (EntAdditionalPayments[i].adpy_Comments == "-1")
                         {
                             dr["adpy_Comments"] = null;
                         }
                         else
                         {
                             dr["adpy_Comments"] = EntAdditionalPayments[i].adpy_Comments;

                         }

                         // A null or empty discount is stored as 0.
                         if (string.IsNullOrEmpty(EntAdditionalPayments[i].adpy_discount))
                         {
                             dr["adpy_discount"] = 0;
                         }

                         else
                         {
                             dr["adpy_discount"] = EntAdditionalPayments[i].adpy_discount;
                         }
                         // Every payment in one call gets the same purchase date, from
                         // Purchasedate.
                         dr["adpy_PurchaseDate"] = Common.ToDateTime(this.Purchasedate);
                         dt.Rows.Add(dr);


                         // The id returned by the insert is kept at index i. Its tax rows are
                         // linked to that id through the additionalpaymentid column.
                         id[i] = Save_BillingAdditionalWithServiceOwner(tran, dt);

                         //*************** Tax Details for additional payments********************

                         if (EntAdditionalPayments[i].taxdetails != null)
                         {
                             foreach (TaxDetails tx in EntAdditionalPayments[i].taxdetails)
                             {
                                 // Tax rows are only added to _dtAdditonalPaymentTaxTable here and
                                 // are not written to the database in this method.
                                 DataRow dr1 = _dtAdditonalPaymentTaxTable.NewRow();


                                 dr1["id"] = tx.id;
                                 dr1["groupid"] = tx.groupid;
                                 dr1["name"] = tx.name;
                                 dr1["groupname"] = tx.groupname;
                                 dr1["percent"] = tx.percent;
                                 dr1["companyid"] = tx.companyid;
                                 // The tax value is recomputed from the staged amount with the
                                 // same rounding used in getTotalTax.
                                 dr1["value"] = caluclateTaxSingleProduct(
                                     Convert.ToDecimal(dr["adpy_comuteAmount"]),
                                     tx.percent);
                                 dr1["additionalpaymentid"] = id[i];
                                 _dtAdditonalPaymentTaxTable.Rows.Add(dr1);


                             }

                         }




                         // Clearing the table makes the next
                         // Save_BillingAdditionalWithServiceOwner call see only the next payment's
                         // row, not earlier ones again.
                         dt.Rows.Clear();




                     }


                     // Runs once after all inserts, with every id collected in order.
                     UpdateAdditionalPayment(id);







                 }
             }
         }
         catch (Exception err)
         {
             // Any failure is rethrown to the caller, and id is not returned.
             throw err;
         }
         return id;


     }


    

     /// <summary>
     /// Creates one outward stock row per stock-bearing additional payment and inserts them in one
     /// OutwardStock_Insert call on `tran`. It returns the insert result, or true when there is
     /// nothing to insert.
     /// </summary>
     private bool SaveOutwardStock(ref string message)
     {
         bool flag = false;
         try
         {


             DataTable dtOutwardStock = new DataTable();
             DateTime now = CurrentDateTime;
             // One GUID is shared by every row in this call, so GroupRecord ties the batch
             // together.
             object guid = Guid.NewGuid();

             dtOutwardStock.Columns.Add("MemberId", Type.GetType("System.Int32"));
             dtOutwardStock.Columns.Add("CenterId", Type.GetType("System.Int32"));
             dtOutwardStock.Columns.Add("RecordType", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("GroupRecord", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("MemberProductInfoId", Type.GetType("System.Int32"));
             dtOutwardStock.Columns.Add("StockId", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("StockStatus", Type.GetType("System.Boolean"));
             dtOutwardStock.Columns.Add("AssignedStock", Type.GetType("System.Decimal"));
             dtOutwardStock.Columns.Add("GivenStock", Type.GetType("System.Decimal"));
             dtOutwardStock.Columns.Add("ReturnStock", Type.GetType("System.Decimal"));
             dtOutwardStock.Columns.Add("CreatedBy", Type.GetType("System.Int32"));
             dtOutwardStock.Columns.Add("CreatedByName", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("CreatedDate", Type.GetType("System.DateTime"));
             dtOutwardStock.Columns.Add("MemberRecordType", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("LotNo", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("SubLotNo", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("MfgDate", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("MfgBy", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("ExpDate", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("GroupId", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("BarcodeNo", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("EntryType", Type.GetType("System.String"));

             for (int i = 0; i < EntAdditionalPayments.Length; i++)
             {

                 // Payments whose mfgby is "notastock" produce no stock movement.
                 if (EntAdditionalPayments[i].mfgby != "notastock")
                 {
                     DataRow dr = dtOutwardStock.NewRow();
                     dr["MemberId"] = Convert.ToInt32(Memberid);
                     dr["CenterId"] = Convert.ToInt32(Tenantid);
                     dr["RecordType"] = "Outward";
                     dr["GroupRecord"] = guid;
                     dr["MemberProductInfoId"] = 0;
                     dr["StockId"] = EntAdditionalPayments[i].stockid;
                     dr["StockStatus"] = true;
                     dr["AssignedStock"] = 0;
                     // Each qualifying payment records exactly one unit given, whatever its
                     // multiplicity.
                     dr["GivenStock"] = 1;
                     dr["ReturnStock"] = 0.0;
                     dr["CreatedBy"] = Convert.ToInt32(Userid);
                     dr["CreatedByName"] = createdByName;
                     dr["CreatedDate"] = now;
                     dr["MemberRecordType"] = "Purchase";
                     dr["LotNo"] = Convert.ToString(EntAdditionalPayments[i].mainlotno);
                     // SubLotNo holds the payment's adpy_id as text, and LotNo holds mainlotno.
                     dr["SubLotNo"] = Convert.ToString(EntAdditionalPayments[i].adpy_id);
                     dr["MfgDate"] = EntAdditionalPayments[i].mfgdate;
                     // MfgBy is always written as "0"; the payment's own mfgby value is only used
                     // for the filter above.
                     dr["MfgBy"] = "0";
                     dr["ExpDate"] = EntAdditionalPayments[i].expdate;
                     dr["GroupId"] = EntAdditionalPayments[i].groupid;
                     dr["BarcodeNo"] = null;
                     dr["EntryType"] = null;
                     dtOutwardStock.Rows.Add(dr);
                 }
             }
             // With no stock rows, no insert runs and the method reports success.
             if (dtOutwardStock.Rows.Count > 0)
             {
                 flag = OutwardStock_Insert(dtOutwardStock, ref message, tran);
             }
             else
             {
                 flag = true;
             }
         }
         catch (Exception ex)
         {
             // The flag is reset, but the exception is rethrown, so callers see the exception
             // rather than false.
             flag = false;
             throw ex;
         }
         return flag;
     }


     #region BillingAdditionalWithServiceOwner
     /// <summary>
     /// Turns the one-row staging table into MySQL parameters through GetParameter and inserts the
     /// row with MemberCommonDAL on the given transaction. The returned integer is what
     /// SaveAdditionalPayment stores as the payment's id.
     /// </summary>
     public static int Save_BillingAdditionalWithServiceOwner(MySqlTransaction tran, DataTable dt)
     {
         int returnValue;

         try
         {
             MySqlParameter[] prams = GetParameter(dt);
             returnValue = MemberCommonDAL.Insert_BillingAdditionalPaymentWithServiceOwner(tran, prams);



         }
         catch (Exception ex)
         {
             // Exceptions are rethrown, so a failed insert aborts the whole SaveAdditionalPayment
             // loop.
             throw ex;
         }


         return returnValue;
     }
     #endregion

    }
}
