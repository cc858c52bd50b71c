/*
 * Builds the one-row DataTables that describe a bill, a receipt and a trial member-product insert,
 * and runs the free-membership and campaign checks around a purchase. Instance methods read
 * billing state held on the partial class (Tenantid, Memberid, Purchasedate, EntMemberships, the
 * Free_* fields and the shared tran). Each table builder calls GenerateNumbering first so that
 * strNewNumber and strGeneratedNo are filled before the row copies them. For free memberships,
 * setFreeMembership must run before FreeMembership, because it sets BlnCreateDynamic_FreeBill and
 * the Free_* ids that FreeMembership writes to the bill. Static members pass numbering and
 * settings lookups to the data layer, and a matching pair of Rijndael routines turns strings to
 * and from Base64 with a key read from configuration.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using MySql.Data.MySqlClient;
using System.Linq;
using Newtonsoft.Json;
using System.Web.Script.Serialization;
using Microsoft.ApplicationBlocks.Data;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Security.Principal;
using System.Net.Mail;

namespace PRITANIX
{
    public partial class ClsMemberBilling
    {
        #region Private Methods

        /// <summary>
        /// Checks each entry of EntMemberships in turn, each in its own transaction. An entry with
        /// a missing date gets a message and the loop moves on. Otherwise CheckOverLappingProducts
        /// is asked for a conflict message, and the first non-empty message is returned at once.
        /// With no conflict, a purchase row is inserted and then rolled back, so nothing is ever
        /// committed. Returns "" when no entry conflicts, so callers must also read each entry's
        /// Message to find entries that were skipped for missing dates.
        /// </summary>
        private string Process_OverlappingProducts(ref bool overlappingmsg)
        {
           long result = 0;
           
            MySqlTransaction mstatus = null;
            MySqlConnection mcon = null;
            DataTable dt = MemberShip_TableStructure();
            DataRow dr = null;
            try
            {
                for (int memlen = 0; memlen <= EntMemberships.Length - 1; memlen++)
                {
                    // Closes the connection from the previous iteration before opening a new
                    // transaction, so each membership runs on a fresh connection.
                    if (mcon != null)
                        mcon.Close();
                    mstatus = NORROFEN.DataProvider.GetTransaction();
                    mcon = mstatus.Connection;
                    // The non-short-circuit | evaluates both checks, so a missing expiry date
                    // alone also produces this message. The loop does not stop here.
                    if (string.IsNullOrEmpty(EntMemberships[memlen].Actdate) | string.IsNullOrEmpty(EntMemberships[memlen].Expdate))
                    {
                        EntMemberships[memlen].OverlappingMsg = false;
                        EntMemberships[memlen].Message = "Please enter Activation date";
                        if (mstatus.Connection != null)
                            mstatus.Rollback();
                    }
                    else
                    {

                        EntMemberships[memlen].Message = CheckOverLappingProducts(Convert.ToString(Memberid), Convert.ToString(Tenantid), EntMemberships[memlen].Producttype, EntMemberships[memlen].Actdate, EntMemberships[memlen].Expdate, null, true);

                        if (!string.IsNullOrEmpty(EntMemberships[memlen].Message))
                        {
                            EntMemberships[memlen].OverlappingMsg = false;
                        }

                        // A conflict ends the whole method after rollback, so memberships later in
                        // the array are not checked.
                        if (EntMemberships[memlen].Message.Length > 0)
                        {
                            if (mstatus.Connection != null)
                                mstatus.Rollback();
                            return EntMemberships[memlen].Message;
                        }

                        // dt is created once before the loop, so rows from earlier iterations stay
                        // in it and the whole table goes to each insert.
                        dr = dt.NewRow();
                        dr["Mepi_tenantId"] = Tenantid;
                        dr["Mepi_ProductID"] = EntMemberships[memlen].Productid;
                        dr["Mepi_packageId"] = null;
                        dr["Mepi_CampaignID"] = null;
                        dr["Mepi_MemberId"] = Memberid;
                        dr["Mepi_GroupTypeId"] = null;
                        dr["Mepi_GroupGuid"] = null;
                        dr["Mepi_BaseCost"] = null;
                        dr["Mepi_DiscountAmount"] = null;
                        dr["Mepi_DiscountPercent"] = 0;
                        dr["Mepi_ActualAmount"] = null;
                        dr["Mepi_Status"] = 0;
                        dr["Mepi_ActivationDate"] = EntMemberships[memlen].Actdate;
                        dr["Mepi_ExpiryDate"] = EntMemberships[memlen].Expdate;
                        dr["mepi_Comments"] = null;
                        dr["Mepi_CreatedBy"] = null;
                        dr["Mepi_CreatedDate"] = Convert.ToDateTime(CurrentDateTime);
                        dr["Mepi_MemberProductType"] = "purchase";
                        dr["Mepi_BalanceAmount"] = null;
                        // Every row gets a fresh Guid as its group payment id.
                        dr["Mepi_GroupPaymentID"] = System.Guid.NewGuid();
                        dr["Mepi_packageDiscount"] = null;
                        dr["Mepi_campaignDiscount"] = null;
                        dr["Mepi_userdiscount"] = null;
                        dr["Mepi_groupdiscount"] = null;
                        dr["Mepi_Max_Freezing_day"] = null;
                        dr["Mepi_Min_Freezing_day"] = null;
                        dr["Mepi_Transferable"] = null;
                        dr["Mepi_ProdValidDays"] = null;
                        dr["Mepi_ProdUsableDays"] = null;
                        dr["Mepi_NoOfSession"] = null;
                        dr["Mepi_ProdType"] = EntMemberships[memlen].Producttype;
                        dr["Mepi_GUID"] = null;
                        dr["mepi_column1"] = null;
                        dr["mepi_column2"] = null;
                        dr["mepi_column3"] = null;
                        dr["mepi_column4"] = null;
                        dr["mepi_column5"] = null;
                        dr["mepi_column6"] = null;
                        dr["mepi_column7"] = null;
                        dr["mepi_column8"] = null;
                        dr["mepi_column9"] = null;
                        dr["mepi_column10"] = null;
                        dr["mepi_column25"] = 0;
                        dr["mepi_column28"] = null; dt.Rows.Add(dr);
                        // The insert runs inside mstatus and is rolled back straight after. Any
                        // exception it throws reaches the catch below, which rolls back and
                        // rethrows.
                        result = MemberCommonBLL.Insert_MemberProductInfo(mstatus, dt);
                        if (mstatus.Connection != null)
                            mstatus.Rollback();
                    }

                }
            }
            catch (Exception eX)
            {
                if (mstatus != null && mstatus.Connection != null)
                    mstatus.Rollback();
                throw eX;
            }
            finally
            {
                // Runs on the early return path too, disposing the last transaction and closing
                // its connection.
                if (mstatus != null && mstatus.Connection != null)
                    mstatus.Dispose();
                if (mcon != null)
                    mcon.Close();
            }
            return "";
        }

        /// <summary>
        /// Calls GenerateNumbering for "receiptgroup" before building the row, so Bire_col5 and
        /// Bire_col6 get the receipt numbers rather than stale values. The columns are untyped, so
        /// the values are stored as strings.
        /// </summary>
        private DataTable GetReceiptTable()
        {
            GenerateNumbering("receiptgroup", Convert.ToDateTime(this.Purchasedate));
            DataTable dt = new DataTable();
            dt.Columns.Add("Bire_TenantId");
            dt.Columns.Add("Bire_BillNo");
            dt.Columns.Add("Bire_Notes");
            dt.Columns.Add("Bire_Comments");
            dt.Columns.Add("Bire_Balance");
            dt.Columns.Add("Bire_CreatedDate");
            dt.Columns.Add("Bire_CreatedBy");
            dt.Columns.Add("Bire_ReceiptDate");
            dt.Columns.Add("Bire_col1");
            dt.Columns.Add("Bire_col2");
            dt.Columns.Add("Bire_col3");
            dt.Columns.Add("Bire_col4");
            dt.Columns.Add("Bire_col5");
            dt.Columns.Add("Bire_col6");
            dt.Columns.Add("Bire_col7");
            dt.Columns.Add("Bire_col8");
            dt.Columns.Add("Bire_col12");
           
         
            DataRow dr = null;
            dr = dt.NewRow();
            dr["Bire_TenantId"] = Tenantid;
            dr["Bire_BillNo"] = Ins_BillingId;
            dr["Bire_Notes"] = Purchasedate;
            dr["Bire_Comments"] = ReceiptComments;
            dr["Bire_Balance"] = 0;
            dr["Bire_CreatedDate"] = Common.ToDateTime(CurrentDateTime);
            dr["Bire_CreatedBy"] = Userid;
            // Combines the day of Purchasedate with the clock time of CurrentDateTime. A purchase
            // dated on an earlier day still gets the time at which the receipt was made.
            dr["Bire_ReceiptDate"] = Common.ToDateTime(Purchasedate.ToString("yyyy-MM-dd") + " " + CurrentDateTime.ToString("HH:mm:ss"));
            dr["Bire_col1"] = "";
            dr["Bire_col2"] = "";
            dr["Bire_col3"] = "";
            dr["Bire_col4"] = "";
            dr["Bire_col5"] = strNewNumber;
            dr["Bire_col6"] = strGeneratedNo;
            dr["Bire_col7"] = DBNull.Value;
            dr["Bire_col8"] = linkedSplitPaymentsReceipt_Guid;
            dr["Bire_col12"] = ExternalReceiptno;
            dt.Rows.Add(dr);
            return dt;
        }
        #region GetBillingTable
        /// <summary>
        /// Generates bill numbering, then fills the single row of Billing_TableStructure from the
        /// class state. Amounts are rounded to posdecimal places.
        /// </summary>
        public DataTable GetBill_Value()
        {
            GenerateNumbering("bill", Purchasedate);

            DataTable dt_bill = Billing_TableStructure();
            DataRow dr_bill = dt_bill.NewRow();
            // The row is added before its fields are set. DataRow is a reference, so the
            // assignments below still land in the table.
            dt_bill.Rows.Add(dr_bill);
            dr_bill["Bill_TenantId"] = Tenantid;
            dr_bill["Bill_BillMemberName"] = Billingname;
            dr_bill["Bill_MemberCommonID"] = Memberid;
            dr_bill["Bill_InstallmentType"] = DBNull.Value;
            dr_bill["Bill_Comments"] = "";
            dr_bill["Bill_OrigenalType"] = "Original";
            dr_bill["Bill_CreatedBy"] = Userid;
            dr_bill["Bill_CreatedDate"] = Common.ToDateTime(CurrentDateTime);
            dr_bill["Bill_Notes"] = ReceiptComments;
            dr_bill["Bill_Status"] = "Billed";
            dr_bill["Bill_GroupId"] = Groupid;
            dr_bill["Bill_Products"] = productselected;
            dr_bill["Bill_MasterID"] = DBNull.Value;
            dr_bill["bill_text"] = DBNull.Value;
            dr_bill["Bill_IsBillLinked"] = 1;
            dr_bill["Bill_col1"] = Microsoft.VisualBasic.Strings.Format(Convert.ToDateTime(Purchasedate), "dd-MMM-yyyy");
            // When removeAddAdditionalpaymentamt is set, the additional payment is subtracted
            // after each side is rounded. For example, BillingAmt "105.456", Additionalpaymentamt
            // "5.10" and posdecimal 2 give 105.46 - 5.10 = 100.36.
            if (removeAddAdditionalpaymentamt)
                dr_bill["Bill_col2"] = Math.Round(Convert.ToDecimal(BillingAmt), posdecimal) - Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal);
            else
                dr_bill["Bill_col2"] = Math.Round(Convert.ToDecimal(BillingAmt), posdecimal);
            decimal taxtotal = 0;
            if (EntAdditionalPayments != null)
            {
                foreach (var item in EntAdditionalPayments)
                {
                    taxtotal += Convert.ToDecimal(item.adpy_comuteAmount);
                  
                }
            }
            // An empty Additionalpaymentamt gives "0" without calling getTotalTax. Otherwise the
            // additional amount plus the member's total tax is rounded to posdecimal and stored as
            // text.
            dr_bill["Bill_col3"] =string.IsNullOrEmpty(Additionalpaymentamt) ? "0":Convert.ToString(Math.Round( Convert.ToDecimal(Additionalpaymentamt) +   getTotalTax(Memberid , Tenantid),posdecimal));
            // Bill_col4 is "1" only for group billing and DBNull otherwise.
            if (!GroupBilling)
            {
                dr_bill["Bill_col4"] = DBNull.Value;
            }
            else
            {
                dr_bill["Bill_col4"] = "1";
            }
            dr_bill["Bill_col5"] = null;
            dr_bill["Bill_col6"] = null;
            dr_bill["Bill_col7"] = null;
            dr_bill["Bill_col11"] = strNewNumber;
            dr_bill["Bill_col12"] = strGeneratedNo;
            dr_bill["bill_col14"] = null;
            dr_bill["Bill_col15"] = null;
            dr_bill["Bill_col20"] = ExternalBillno;
            dr_bill["BillOwner"] = BillOwner;
            return dt_bill;
        }

        /// <summary>
        /// POS version of the bill row: the created date is stored as formatted text, group and
        /// master ids are 0, the bill is not linked, and Bill_col2 is left null.
        /// </summary>
        public DataTable GetBill_Value_POS()
        {
            GenerateNumbering("bill", Purchasedate);
            DataTable dt_bill = Billing_TableStructure();
            DataRow dr_bill = dt_bill.NewRow();
            dt_bill.Rows.Add(dr_bill);
            dr_bill["Bill_TenantId"] = Tenantid;
            dr_bill["Bill_BillMemberName"] = Billingname;
            dr_bill["Bill_MemberCommonID"] = Memberid;
            dr_bill["Bill_InstallmentType"] = null;
            dr_bill["Bill_Comments"] = "";
            dr_bill["Bill_OrigenalType"] = "Original";
            dr_bill["Bill_CreatedBy"] = Userid;
            dr_bill["Bill_CreatedDate"] = CurrentDateTime.ToString("dd-MMM-yyyy HH:mm");
            dr_bill["Bill_Notes"] = null;
            dr_bill["Bill_Status"] = "Billed";
            dr_bill["Bill_GroupId"] = 0;
            dr_bill["Bill_Products"] = "";
            dr_bill["Bill_MasterID"] = 0;
            dr_bill["bill_text"] = null;
            dr_bill["Bill_IsBillLinked"] = 0;
            dr_bill["Bill_col1"] = Microsoft.VisualBasic.Strings.Format(Convert.ToDateTime(Purchasedate), "dd-MMM-yyyy");
            dr_bill["Bill_col2"] = null;
            decimal taxtotal=0;
            // Unlike GetBill_Value, there is no null check here, so EntAdditionalPayments must be
            // set before this method is called.
            foreach (var item in EntAdditionalPayments)
            {
                taxtotal += Convert.ToDecimal(item.adpy_comuteAmount);
            }
            taxtotal += getTotalTax(Memberid, Tenantid);
            // Math.Round defaults to banker's rounding. For example, computed amounts 1.25 and
            // 2.00 plus tax 3.005 give 6.255, which rounds to 6.26 with posdecimal 2.
            dr_bill["Bill_col3"] = Convert.ToString(Math.Round( taxtotal,posdecimal));
            dr_bill["Bill_col4"] = "";
            dr_bill["Bill_col5"] = "";
            dr_bill["Bill_col6"] = "";
            dr_bill["Bill_col7"] = "";
            dr_bill["Bill_col11"] = strNewNumber;
            dr_bill["Bill_col12"] = strGeneratedNo;
            dr_bill["bill_col14"] = null;
            dr_bill["Bill_col15"] = null;
            dr_bill["Bill_col20"] = ExternalBillno;
            dr_bill["BillOwner"] = BillOwner;
            return dt_bill;
        }
        #endregion

        #region Campaign Validation
        /// <summary>
        /// Returns false if any campaign entry from SetCampaignData has a discounted price while
        /// the tenant user setting forbids user discounts on campaigns. Each failing entry gets a
        /// Message.
        /// </summary>
        private bool ValidateCampaignDiscount()
        {
            bool result = true;
            DataTable dt = new DataTable();
            DataTable data = new DataTable();
            bool retValue = false;
            AldeRix.CylaRio.ClsMembershipData[] res = SetCampaignData();

            data = AldeRix.VelneVik.MemberCommonDAL.getTenantUserSettings(Convert.ToString(Userid), Convert.ToString(Companyid), Convert.ToString(Tenantid));
            if (data.Rows.Count > 0)
            {
                // A missing settings row or a DBNull value leaves retValue false, which means
                // campaign discounts are treated as not allowed.
                if (!data.Rows[0]["UserDis_OnCampaign"].Equals(DBNull.Value))
                {
                    retValue = Convert.ToBoolean(data.Rows[0]["UserDis_OnCampaign"]);
                }
            }

            for (int x = 0; x <= res.Length - 1; x++)
            {
                // An entry counts as a campaign entry when its campaignid is neither empty nor
                // "0". Both checks are evaluated because of the non-short-circuit |.
                if (!(string.IsNullOrEmpty(res[x].campaignid) | res[x].campaignid == "0"))
                {
                    if (!retValue)
                    {
                        // A basecost different from netcost means a discount was applied, which is
                        // rejected when the setting is off. Later entries are still checked, so
                        // several entries can get messages.
                        if (res[x].basecost != res[x].netcost)
                        {
                            res[x].Message = "Please enter Activation date";
                            result = false;
                        }
                    }
                }

            }
            return result;
        }
        #endregion
        #endregion

        #region System Methods
        /// <summary>
        /// Each numbering lookup comes in a pair. The overload taking a MySqlTransaction runs
        /// inside the caller's transaction, so numbers read there follow that transaction's
        /// outcome.
        /// </summary>
        public static DataTable GetbillsandpaymentsNumberingFormat(MySqlParameter[] param)
        {
            return AldeRix.VelneVik.MemberCommonDAL.GetbillsandpaymentsNumberingFormat(param);
        }

        public static DataTable GetbillsandpaymentsNumberingFormat(MySqlParameter[] param, MySqlTransaction tran)
        {
            return AldeRix.VelneVik.MemberCommonDAL.GetbillsandpaymentsNumberingFormat(param, tran);
        }

        public static DataTable GetNextNumberForBillsandPayment(MySqlParameter[] param)
        {

            return AldeRix.VelneVik.MemberCommonDAL.GetNextNumberForBillsandPayment(param);

        }
        public static DataTable GetNextNumberForBillsandPayment(MySqlTransaction tran, MySqlParameter[] param)
        {

            return AldeRix.VelneVik.MemberCommonDAL.GetNextNumberForBillsandPayment(tran, param);

        }

        public static DataTable GetNextNumberForReceiptMaster(MySqlParameter[] param)
        {

            return AldeRix.VelneVik.MemberCommonDAL.GetNextNumberForReceiptMaster(param);

        }

        public static DataTable GetNextNumberForReceiptMaster(MySqlTransaction tran, MySqlParameter[] param)
        {

            return AldeRix.VelneVik.MemberCommonDAL.GetNextNumberForReceiptMaster(tran, param);

        }

        public static DataTable GetNextNumberForReceiptLinkMaster(MySqlParameter[] param)
        {

            return AldeRix.VelneVik.MemberCommonDAL.GetNextNumberForReceiptLinkMaster(param);

        }

        public static DataTable GetNextNumberForReceiptLinkMaster(MySqlTransaction tran, MySqlParameter[] param)
        {
            return AldeRix.VelneVik.MemberCommonDAL.GetNextNumberForReceiptLinkMaster(tran, param);
        }

        /// <summary>
        /// Returns the user settings table that ValidateCampaignDiscount reads for
        /// UserDis_OnCampaign.
        /// </summary>
        public static DataTable getTenantUserSettings(string userid, string companyid, string tenantId)
        {
            return AldeRix.VelneVik.MemberCommonDAL.getTenantUserSettings(userid,companyid, tenantId);
        }

        /// <summary>
        /// Unlike the three-argument get_gymParameter below, this overload reads parameters through
        /// the data layer as a DataSet.
        /// </summary>
        public static DataSet get_gymParameter(string parametre, string TENANTID)
        {
              return AldeRix.VelneVik.MemberCommonDAL.gymparam_getall(parametre,TENANTID);          
        }


        /// <summary>
        /// Encrypts the UTF-16 bytes of InputText with Rijndael and returns Base64. The key and IV
        /// come from PasswordDeriveBytes over the "DecryptKey" app setting. The salt is the ASCII
        /// text of the key's length, so a 12-character key gives the salt bytes of "12".
        /// DecryptWithKey repeats these exact steps, so changing the encoding, the salt or the
        /// derivation order would stop existing ciphertext from decrypting.
        /// </summary>
        public static string EncryptWithKey(string InputText)
        {
            RijndaelManaged crypt = new RijndaelManaged();
            string EncryptKey = System.Configuration.ConfigurationManager.AppSettings["DecryptKey"];
            byte[] plaintext = System.Text.Encoding.Unicode.GetBytes(InputText);
            byte[] salt = System.Text.Encoding.ASCII.GetBytes(EncryptKey.Length.ToString());
            PasswordDeriveBytes secretKey = new PasswordDeriveBytes(EncryptKey, salt);

            // GetBytes(32) and then GetBytes(16) read one derived stream in order, so the 32-byte
            // key must be taken before the 16-byte IV in both routines.
            ICryptoTransform crypto = crypt.CreateEncryptor(secretKey.GetBytes(32), secretKey.GetBytes(16));
            MemoryStream memStream = new MemoryStream();
            CryptoStream cryptStream = new CryptoStream(memStream, crypto, CryptoStreamMode.Write);
            cryptStream.Write(plaintext, 0, plaintext.Length);
            // FlushFinalBlock writes the padded final block, so memStream holds the complete
            // ciphertext before ToArray is called.
            cryptStream.FlushFinalBlock();
            byte[] encryptedData = memStream.ToArray();

            memStream.Close();
            cryptStream.Close();

            return Convert.ToBase64String(encryptedData);
        }
        /// <summary>
        /// Reverses EncryptWithKey. Any failure, such as input that is not Base64 or a padding
        /// mismatch, returns InputText unchanged, so values that were never encrypted come back as
        /// they are.
        /// </summary>
        public static string DecryptWithKey(string InputText)
        {
            System.Security.Cryptography.RijndaelManaged RijndaelKey = new System.Security.Cryptography.RijndaelManaged();
            string DecryptKey = System.Configuration.ConfigurationManager.AppSettings["DecryptKey"];
            string returnval = null;
            try
            {
                byte[] encryptedData = Convert.FromBase64String(InputText);
                byte[] salt = System.Text.Encoding.ASCII.GetBytes(DecryptKey.Length.ToString());
                PasswordDeriveBytes secretKey = new PasswordDeriveBytes(DecryptKey, salt);

                ICryptoTransform decryptor = RijndaelKey.CreateDecryptor(secretKey.GetBytes(32), secretKey.GetBytes(16));
                MemoryStream memoryStream = new MemoryStream(encryptedData);
                CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
                // The buffer is as long as the ciphertext, which bounds the plaintext.
                // decryptedCount limits decoding to the bytes actually read.
                byte[] plainText = new byte[encryptedData.Length];
                int decryptedCount = cryptoStream.Read(plainText, 0, plainText.Length);
                memoryStream.Close();
                cryptoStream.Close();
                returnval = System.Text.Encoding.Unicode.GetString(plainText, 0, decryptedCount);
            }
            catch
            {
                returnval = InputText;
            }
            return returnval;
        }

        /// <summary>
        /// Runs the free-membership procedure for the tenant, using names from the Temp_* app
        /// settings. It fills campaign, package, product and free product ids from the first row.
        /// With no rows, every ref argument is left as the caller passed it. items is not assigned
        /// here.
        /// </summary>
        public void GetFreePackage_campaignId(ref string packageId, ref string campaignid, ref string productid,ref string FreeProductid,ref string items)
        {
            DataTable dt = new DataTable();
            MySqlParameter[] mparam = new MySqlParameter[6];
            mparam[0] = (new MySqlParameter("@Tenantid", Tenantid));
            mparam[1] = (new MySqlParameter("@AllTenantId", System.Configuration.ConfigurationManager.AppSettings["Temp_Centerids"]));
            mparam[2] = (new MySqlParameter("@productName_new", System.Configuration.ConfigurationManager.AppSettings["Temp_productname_new"]));
            mparam[3] = (new MySqlParameter("@PackageName", System.Configuration.ConfigurationManager.AppSettings["Temp_PackageName"]));
            mparam[4] = (new MySqlParameter("@CampaignName", System.Configuration.ConfigurationManager.AppSettings["Temp_CampaignName"]));
            mparam[5] = new MySqlParameter("@ProductName", System.Configuration.ConfigurationManager.AppSettings["Temp_ProductName"]);

            dt = SqlHelper.ExecuteDataset(NORROFEN.DataProvider.GetConnection(), "Proc_GetFreeMembership_FORDalmetra", mparam).Tables[0];
            if (dt.Rows.Count > 0)
            {
                campaignid = dt.Rows[0]["CampaignId"].ToString();
                packageId = dt.Rows[0]["packageId"].ToString();
                productid = dt.Rows[0]["Productid"].ToString();
                FreeProductid = dt.Rows[0]["FreeProductid"].ToString();
            }
        }

        /// <summary>
        /// Each Membership_Data entry is split on "#@@#" and fields 2, 3 and 4 are read, so every
        /// entry needs at least five fields. Returns true if any entry matches the campaign
        /// together with either the package id in field 3 or the product id in field 4, and the
        /// field checked parses as an integer. For example, "a#@@#b#@@#7#@@#12#@@#30" with
        /// packageid "12" and campaignid "7" matches and returns true.
        /// </summary>
        public static bool Check_IfPackage_FromCampaign_Contains(string[] Membership_Data,string productid, string packageid,string campaignid)
        {
            bool result = false;
            string package = "";
            string campaign = "";
            string WholePackage = "";
            int Product_Qty = 0;
            int Package_Qty= 0;
            int WholeProduct_qty = 0;
            for (int len = 0; len <= Membership_Data.Length - 1; len++)
            {
                Product_Qty = 0;
                WholeProduct_qty = 0;
                WholePackage = Membership_Data[len].Split(new string[] { "#@@#" }, StringSplitOptions.None)[4];
                package = Membership_Data[len].Split(new string[] { "#@@#" }, StringSplitOptions.None)[3];
                campaign = Membership_Data[len].Split(new string[] { "#@@#" }, StringSplitOptions.None)[2];
                // & binds tighter than ||, so this reads (package and campaign match) or (field 4
                // and campaign match).
                if (packageid == package & campaign == campaignid || productid == WholePackage & campaign == campaignid)
                {
                    // || short-circuits, so WholePackage is parsed only when package is not an
                    // integer.
                    if (int.TryParse(package, out Product_Qty) || int.TryParse(WholePackage, out Package_Qty))
                    {
                        result = true;
                    }

                }
            }
            return result;
        }
        /// <summary>
        /// Writes free-membership details onto bill iBill through the shared tran. With a
        /// Free_Memberid set, the update runs only if the bill exists and is not cancelled, and it
        /// carries that member. Without one, the bill status is not checked and the member is
        /// written as DBNull. Both paths need the tenant listed in Temp_Centerids, package and
        /// campaign names configured, and BlnCreateDynamic_FreeBill set by setFreeMembership.
        /// </summary>
        public void FreeMembership(string iBill)
        {
            DataTable dt;
            if (!(string.IsNullOrEmpty(Free_Memberid)))
            {
                // The tenant id must appear between commas in the setting. ",5,9," matches tenants
                // 5 and 9, while "5,9" matches neither.
                if (System.Configuration.ConfigurationManager.AppSettings["Temp_Centerids"].Contains("," + Tenantid + ","))
                {
                    if (!(string.IsNullOrEmpty(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["Temp_PackageName"]))) & !(string.IsNullOrEmpty(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["Temp_CampaignName"]))))
                    {
                        if (BlnCreateDynamic_FreeBill)
                        {
                            dt = null;
                            MySqlParameter[] param = new MySqlParameter[1];
                            param[0] = new MySqlParameter("@BillingId", iBill);
                            // If the procedure returns no row for the bill, no update is made.
                            dt = SqlHelper.ExecuteDataset(NORROFEN.DataProvider.GetConnection(), "Proc_Billing_LiveBalance_Free", param).Tables[0];
                            if (dt.Rows.Count > 0)
                            {

                                // The status comparison trims and ignores case, so " Cancelled "
                                // also stops the update.
                                if ((Convert.ToString(dt.Rows[0]["BillStatus"])).Trim().ToLower() == "cancelled")
                                {
                                    return;
                                }
                                MySqlParameter[] param1 = new MySqlParameter[5];
                                param1[0] = new MySqlParameter("@Billid", iBill);
                                param1[1] = new MySqlParameter("@Bill_FromCampaignId", Free_CampaignId);
                                param1[2] = new MySqlParameter("@FromPackageId", Free_PackageId);
                                param1[3] = new MySqlParameter("@Free_ToMemberId", Free_Memberid);
                                param1[4] = new MySqlParameter("@Free_ToProductId", Free_Productid);
                                SqlHelper.ExecuteNonQuery(tran, "Proc_UpdateBilling_forDalmetra", param1);
                            }
                        }
                    }
                }

            }
            else
            {
                if (BlnCreateDynamic_FreeBill)
                {
                    if (System.Configuration.ConfigurationManager.AppSettings["Temp_Centerids"].Contains("," + Tenantid + ","))
                    {
                        if (!(string.IsNullOrEmpty(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["Temp_PackageName"]))) & !(string.IsNullOrEmpty(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["Temp_CampaignName"]))))
                        {
                            MySqlParameter[] param1 = new MySqlParameter[5];
                            param1[0] = new MySqlParameter("@Billid", iBill);
                            param1[1] = new MySqlParameter("@Bill_FromCampaignId", Free_CampaignId);
                            param1[2] = new MySqlParameter("@FromPackageId", Free_PackageId);
                            param1[3] = new MySqlParameter("@Free_ToMemberId", DBNull.Value);
                            param1[4] = new MySqlParameter("@Free_ToProductId", Free_Productid);
                            SqlHelper.ExecuteNonQuery(tran, "Proc_UpdateBilling_forDalmetra", param1);
                        }
                    }
                }
                
            }
        }


        /// <summary>
        /// Looks up the configured free campaign and fills the Free_* fields and
        /// BlnCreateDynamic_FreeBill that FreeMembership reads later. It does nothing unless the
        /// tenant is listed and both names are configured.
        /// </summary>
        public void setFreeMembership()
        {
            string packageid = "";
            string campaignid = "";
            string productid = "";
            string FreeProductid = "";
            string noofItems = "";
            if (System.Configuration.ConfigurationManager.AppSettings["Temp_Centerids"].Contains("," + Tenantid + ","))
            {

                if (!(string.IsNullOrEmpty(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["Temp_PackageName"]))) & !(string.IsNullOrEmpty(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["Temp_CampaignName"]))))
                {
                    GetFreePackage_campaignId(ref packageid, ref campaignid, ref productid, ref FreeProductid, ref noofItems); //Checking Freepackage from Campaigns 
                    // The match flag is computed from the string ids before they are converted.
                    BlnCreateDynamic_FreeBill = Check_IfPackage_FromCampaign_Contains(Membership_Data,Convert.ToString(productid),Convert.ToString(packageid),Convert.ToString(campaignid));
                    // If the lookup returned no row, packageid is still "", and Convert.ToInt32
                    // throws FormatException.
                    Free_PackageId = Convert.ToInt32(packageid);
                    Free_CampaignId = Convert.ToInt32(campaignid);
                    Free_Productnew = Convert.ToInt32(productid);
                    Free_Productid = FreeProductid;
                    if (!string.IsNullOrEmpty(noofItems))
                        Free_PackageItemsCount = Convert.ToInt32(noofItems);
                }
            }
        }

        /// <summary>
        /// Returns true only when the first "Activate Prepaid" parameter row, trimmed and
        /// lowercased, equals "yes". " Yes " gives true, "Y" gives false, and no row gives false.
        /// DataTable column names match without regard to case, so "Prm_value" finds the PRM_value
        /// column.
        /// </summary>
        public bool IsPrepaidEnable(string tenantid)
        {

            DataTable dt = new DataTable();
            dt = get_gymParameter("Activate Prepaid", false, tenantid);
            string returnval = "";
            if (dt.Rows.Count > 0)
            {
                returnval = Convert.ToString(dt.Rows[0]["Prm_value"]);

                if (returnval.Trim().ToLower() != "yes")
                    return false;
                return true;

            }
            return false;
        }




        /// <summary>
        /// Reads the active gym_Parameters rows of one class for a tenant, with line feeds,
        /// carriage returns and tabs stripped from PRM_Value and PRM_TEXT. PRM_Value is also
        /// trimmed. Both values are sent as bound parameters, and the class name is trimmed first.
        /// </summary>
        public static System.Data.DataTable get_gymParameter(string parametre, bool blnBlank, string TENANTID = "")
        {
            string strSQL = "";
            string StrTENANTID = "";

            if (!string.IsNullOrEmpty(TENANTID.Trim()))
            {
                StrTENANTID = TENANTID;
            }
            else
            {
                StrTENANTID = TENANTID;
            }

            // With blnBlank, a placeholder row (id 0, value '0', text 'Select') is added by UNION.
            // It has the same eight columns as the select and is sorted with the real rows by
            // PRM_value rather than always coming first.
            if (blnBlank)
            {
                strSQL = "SELECT PRM_Id, ltrim(rtrim(REPLACE(REPLACE(REPLACE(PRM_Value, CHAR(10), ''), CHAR(13), ''), CHAR(9), ''))) as 'PRM_value'," + "REPLACE(REPLACE(REPLACE(PRM_TEXT, CHAR(10), ''), CHAR(13), ''), CHAR(9), '') as 'PRM_TEXT' ,prm_Ed1,prm_Ed2,prm_Ed3,prm_Ed4,prm_Status FROM gym_Parameters where LTrim(RTrim(PRM_Class)) = @PrmClass" + " and PRM_TenantID = @PrmTenantId and prm_status = 'Active' " + " union select 0 , '0', 'Select','','','','',''" + " order by PRM_value Asc";
            }
            else
            {
                strSQL = "SELECT PRM_Id, ltrim(rtrim(REPLACE(REPLACE(REPLACE(PRM_Value, CHAR(10), ''), CHAR(13), ''), CHAR(9), ''))) as 'PRM_value'," + "REPLACE(REPLACE(REPLACE(PRM_TEXT, CHAR(10), ''), CHAR(13), ''), CHAR(9), '') as 'PRM_TEXT',prm_Ed1,prm_Ed2,prm_Ed3,prm_Ed4,prm_Status FROM gym_Parameters where LTrim(RTrim(PRM_Class)) = @PrmClass and PRM_TenantID = @PrmTenantId and prm_status = 'Active' order by PRM_value Asc";
            }
            MySqlParameter[] sqlParams = new MySqlParameter[2];
            sqlParams[0] = new MySqlParameter("@PrmClass", parametre.Trim());
            sqlParams[1] = new MySqlParameter("@PrmTenantId", StrTENANTID);
            DataTable DtParam = new DataTable();
            DtParam = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(NORROFEN.DataProvider.GetConnection(), CommandType.Text, strSQL, sqlParams).Tables[0];
            return DtParam;
        }


        #endregion
    }
}
