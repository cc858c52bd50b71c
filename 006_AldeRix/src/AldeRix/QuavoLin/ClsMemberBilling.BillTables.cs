/*
 * Builds the in-memory DataTables that ClsMemberBilling passes to data-access calls for
 * memberships, bills and receipts, and runs the checks and lookups around a purchase. The bill and
 * receipt builders first call GenerateNumbering and then copy instance state into a single-row
 * table: tenant, member, user, amounts and the generated numbers. Overlap checking opens a fresh
 * transaction for each EntMemberships entry and inserts product rows through MemberCommonBLL.
 * setFreeMembership fills BlnCreateDynamic_FreeBill and the Free_* fields from an offer-mapping
 * lookup, and FreeMembership later reads them to update a saved bill, so setFreeMembership must
 * run first. Static members forward numbering and settings queries to MemberCommonDAL and encrypt
 * or decrypt text with a key from app settings.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using System.Security.Cryptography;
using System.Text;

using System.Configuration;
using AldeRix.QuavoLin;
using System.IO;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Microsoft.ApplicationBlocks.Data;
using System.Web.UI;
using System.Data.SqlTypes;

using System.Linq;

namespace AldeRix.QuavoLin
{
    public partial class ClsMemberBilling
    {
        #region "New Code for Member Bulk Billing approach (using TVP)"
        /// <summary>
        /// Returns an empty table with the membership column layout used by the bulk (TVP) billing
        /// path. Columns added by name only get the default string type, so every value is stored
        /// as text until the consumer converts it. Of the numbered extras, only Column1 to
        /// Column10, Column25, column28 and column34 exist, so a row that sets any other numbered
        /// column throws.
        /// </summary>
        private DataTable MemberShip_TableStructure_Bulk()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("tenantId");
            dt.Columns.Add("ProductID");
            dt.Columns.Add("packageId");
            dt.Columns.Add("CampaignID");
            dt.Columns.Add("MemberId");
            dt.Columns.Add("GroupTypeId");
            dt.Columns.Add("GroupGuid");
            dt.Columns.Add("BaseCost");
            dt.Columns.Add("DiscountAmount");
            dt.Columns.Add("DiscountPercent");
            dt.Columns.Add("ActualAmount");
            dt.Columns.Add("Status");
            dt.Columns.Add("ActivationDate");
            dt.Columns.Add("ExpiryDate");
            dt.Columns.Add("Comments");
            dt.Columns.Add("CreatedBy");
            dt.Columns.Add("CreatedDate");
            dt.Columns.Add("MemberProductType");
            dt.Columns.Add("BalanceAmount");
            dt.Columns.Add("GroupPaymentID");
            dt.Columns.Add("packageDiscount");
            dt.Columns.Add("campaignDiscount");
            dt.Columns.Add("userdiscount");
            dt.Columns.Add("groupdiscount");
            dt.Columns.Add("Max_Freezing_day");
            dt.Columns.Add("Min_Freezing_day");
            dt.Columns.Add("Transferable");
            dt.Columns.Add("ProdValidDays");
            dt.Columns.Add("ProdUsableDays");
            dt.Columns.Add("NoOfSession");
            dt.Columns.Add("ProdType");
            dt.Columns.Add("GUID");
            dt.Columns.Add("Column1");
            dt.Columns.Add("Column2");
            dt.Columns.Add("Column3");
            dt.Columns.Add("Column4");
            dt.Columns.Add("Column5");
            dt.Columns.Add("Column6");
            dt.Columns.Add("Column7");
            dt.Columns.Add("Column8");
            dt.Columns.Add("Column9");
            dt.Columns.Add("Column10");
            dt.Columns.Add("Column25");
            dt.Columns.Add("column28");

            dt.Columns.Add("column34");
            dt.Columns.Add("billed_at_center");
            return dt;
        }        
        #endregion

        /// <summary>
        /// Returns an empty bill table with one string column per bill field. GetBill_Value and
        /// GetBill_Value_POS both fill a single row of it. A column must be added here before
        /// either builder can set it.
        /// </summary>
        private DataTable Billing_TableStructure()
        {
            DataTable dt = new DataTable();
            // DataTable column lookup falls back to case-insensitive matching when there is no
            // exact match, so names such as "bill_text" and "Bill_col1" in the builders resolve to
            // the columns declared here.
            dt.Columns.Add("Bill_TenantId");
            dt.Columns.Add("Bill_BillMemberName");
            dt.Columns.Add("Bill_MemberCommonID");
            dt.Columns.Add("Bill_InstallmentType");
            dt.Columns.Add("Bill_Comments");
            dt.Columns.Add("Bill_OrigenalType");
            dt.Columns.Add("Bill_CreatedBy");
            dt.Columns.Add("Bill_CreatedDate");
            dt.Columns.Add("Bill_Notes");
            dt.Columns.Add("Bill_Status");
            dt.Columns.Add("Bill_GroupId");
            dt.Columns.Add("Bill_Products");
            dt.Columns.Add("Bill_MasterID");
            dt.Columns.Add("Bill_Text");
            dt.Columns.Add("Bill_isBillLinked");
            dt.Columns.Add("bill_col1");
            dt.Columns.Add("bill_col2");
            dt.Columns.Add("bill_col3");
            dt.Columns.Add("bill_col4");
            dt.Columns.Add("bill_col5");
            dt.Columns.Add("bill_col6");
            dt.Columns.Add("bill_col7");
            dt.Columns.Add("bill_col11");
            dt.Columns.Add("bill_col12");
            dt.Columns.Add("bill_col14");
            dt.Columns.Add("bill_col15");
            dt.Columns.Add("bill_col20");
            dt.Columns.Add("bill_billed_at_center");
            dt.Columns.Add("bill_BillType");
            dt.Columns.Add("BillOwner");

            return dt;
        }

        /// <summary>
        /// Checks each EntMemberships entry for overlap with the member's existing products and
        /// inserts a product row for each entry that passes. It returns the first overlap message
        /// found, or an empty string when no entry overlaps. The overlappingmsg argument is not
        /// read or set here.
        /// </summary>
        private string Process_OverlappingProducts(ref bool overlappingmsg)
        {
            long result = 0;
            MySqlTransaction tran = null;
            MySqlConnection tranCon = null;
            // The row table is created once outside the loop and never cleared, so each
            // Insert_MemberProductInfo call receives every row added so far, not just the current
            // one.
            DataTable dt = MemberShip_TableStructure();
            try
            {
                // Every entry gets its own transaction. The previous transaction is disposed and
                // its connection closed before a new one is taken from DataProvider.
                for (int count = 0; count <= EntMemberships.Length - 1; count++)
                {
                    if (tran != null)
                    {
                        tran.Dispose();
                        if (tranCon != null)
                        {
                            tranCon.Close();
                        }
                    }
                    tran = DataProvider.GetTransaction();
                    tranCon = tran.Connection;

                    // Both dates are required. A missing date only marks this entry and rolls back
                    // its transaction, then the loop moves on to the next entry without returning.
                    if ((string.IsNullOrEmpty(EntMemberships[count].Actdate)) | (string.IsNullOrEmpty(EntMemberships[count].Expdate)))
                    {
                        EntMemberships[count].OverlappingMsg = false;
                        EntMemberships[count].Message = "Please enter Activation date";
                        if (tran.Connection != null)
                        {
                            tran.Rollback();
                        }
                    }
                    else
                    {
                        // CheckOverLappingProducts compares this product type and date range
                        // against the member's existing products. A non-empty result means an
                        // overlap.
                        EntMemberships[count].Message = CheckOverLappingProducts(Convert.ToString(Memberid), Convert.ToString(Tenantid), EntMemberships[count].Producttype, EntMemberships[count].Actdate, EntMemberships[count].Expdate, null, true);

                        if (!string.IsNullOrEmpty(EntMemberships[count].Message))
                        {
                            EntMemberships[count].OverlappingMsg = false;
                        }

                        // The first overlapping entry stops the whole loop. Its transaction is
                        // rolled back and its message is returned to the caller. Entries after it
                        // are not checked.
                        if (EntMemberships[count].Message.Length > 0)
                        {
                            if (tran.Connection != null)
                            {
                                tran.Rollback();
                            }

                            return EntMemberships[count].Message;
                        }
                        else
                        {
                            DataRow dr;
                            // The row carries only the product, member, dates, product type and a
                            // new group payment GUID. Amounts and discounts are left null and
                            // status is 0, with the product type fixed to "purchase".
                            dr = dt.NewRow();

                            dr["Mepi_tenantId"] = Tenantid;
                            dr["Mepi_ProductID"] = EntMemberships[count].Productid;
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
                            dr["Mepi_ActivationDate"] = EntMemberships[count].Actdate;

                            dr["Mepi_ExpiryDate"] = EntMemberships[count].Expdate;
                            dr["mepi_Comments"] = null;
                            dr["Mepi_CreatedBy"] = null;
                            dr["Mepi_CreatedDate"] = Convert.ToDateTime(CurrentDateTime);

                            dr["Mepi_MemberProductType"] = "purchase";
                            dr["Mepi_BalanceAmount"] = null;
                            dr["Mepi_GroupPaymentID"] = Guid.NewGuid();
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
                            dr["Mepi_ProdType"] = EntMemberships[count].Producttype;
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
                            dr["mepi_column28"] = null;

                            dt.Rows.Add(dr);

                            // The insert runs inside the current entry's transaction and
                            // connection. Its returned count is kept in result, but result is not
                            // used afterwards.
                            result = MemberCommonBLL.Insert_MemberProductInfo(tran, dt);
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
                // Cleanup of the last transaction and connection runs on every exit path,
                // including the early return of an overlap message.
                if (tran != null)
                {
                    tran.Dispose();
                }
                if (tranCon != null)
                {
                    tranCon.Close();
                }
            }

            return "";
        }

        /// <summary>
        /// Builds a one-row receipt table for the current purchase. GenerateNumbering for
        /// "receiptgroup" runs before the row is filled, and the row then reads strNewNumber and
        /// strGeneratedNo.
        /// </summary>
        private DataTable GetReceiptTable()
        {
            GenerateNumbering("receiptgroup", Convert.ToDateTime(Purchasedate));
            DataTable Table = new DataTable();
            Table.Columns.Add("Bire_TenantId");
            Table.Columns.Add("Bire_BillNo");
            Table.Columns.Add("Bire_Notes");
            Table.Columns.Add("Bire_Comments");
            Table.Columns.Add("Bire_Balance");
            Table.Columns.Add("Bire_CreatedDate");
            Table.Columns.Add("Bire_CreatedBy");
            Table.Columns.Add("Bire_ReceiptDate");
            Table.Columns.Add("Bire_col1");
            Table.Columns.Add("Bire_col2");
            Table.Columns.Add("Bire_col3");
            Table.Columns.Add("Bire_col4");
            Table.Columns.Add("Bire_col5");
            Table.Columns.Add("Bire_col6");
            Table.Columns.Add("Bire_col7");
            Table.Columns.Add("Bire_col8");
            Table.Columns.Add("Bire_col12");
            Table.Columns.Add("bire_billed_at_center");

            DataRow Rows = null;
            Rows = Table.NewRow();
            Rows["Bire_TenantId"] = Tenantid;
            Rows["Bire_BillNo"] = Ins_BillingId;
            Rows["Bire_Notes"] = Purchasedate;
            Rows["Bire_Comments"] = ReceiptComments;
            Rows["Bire_Balance"] = 0;
            Rows["Bire_CreatedDate"] = Common.ToDateTime(CurrentDateTime);
            Rows["Bire_CreatedBy"] = Userid;
            // The receipt date takes the calendar day from Purchasedate and the time of day from
            // CurrentDateTime. For example, a purchase day with a current time of 14:30:05 gives
            // "<purchase day> 14:30:05".
            Rows["Bire_ReceiptDate"] = Common.ToDateTime(Purchasedate.ToString("yyyy-MM-dd") + " " + CurrentDateTime.ToString("HH:mm:ss"));
            Rows["Bire_col1"] = "";
            Rows["Bire_col2"] = "";
            Rows["Bire_col3"] = "";
            Rows["Bire_col4"] = "";
            Rows["Bire_col5"] = strNewNumber;
            Rows["Bire_col6"] = strGeneratedNo;
            Rows["Bire_col7"] = DBNull.Value;
            // Bire_col8 links this receipt to a split-payment group through
            // linkedSplitPaymentsReceipt_Guid. Bire_col12 carries any receipt number supplied from
            // outside.
            Rows["Bire_col8"] = linkedSplitPaymentsReceipt_Guid;
            Rows["Bire_col12"] = ExternalReceiptno;
            Rows["bire_billed_at_center"] = BillAtId;
            Table.Rows.Add(Rows);

            return Table;
        }

        /// <summary>
        /// Builds the one-row bill table for a normal membership purchase. The bill is marked
        /// linked and its status comes from BILL_STATUS. The numbering for "bill" is generated
        /// first so that Bill_col11 and Bill_col12 can be filled.
        /// </summary>
        public DataTable GetBill_Value()
        {
            GenerateNumbering("bill", Purchasedate);
            DataTable Table = Billing_TableStructure();

            DataRow Rows = Table.NewRow();

            // The row is attached before its fields are set. This works because Rows still refers
            // to the same DataRow that is now in the table.
            Table.Rows.Add(Rows);
            Rows["Bill_TenantId"] = Tenantid;
            Rows["Bill_BillMemberName"] = Billingname;
            
            Rows["Bill_MemberCommonID"] = Memberid;
            Rows["Bill_InstallmentType"] = DBNull.Value;
            Rows["Bill_Comments"] = "";
            Rows["Bill_OrigenalType"] = "Original";

            Rows["Bill_CreatedBy"] = Userid;
            Rows["Bill_CreatedDate"] = Common.ToDateTime(CurrentDateTime);
            Rows["Bill_Notes"] = ReceiptComments;
            Rows["Bill_Status"] = BILL_STATUS;

            Rows["Bill_GroupId"] = Groupid;
            Rows["Bill_Products"] = productselected;
            Rows["Bill_MasterID"] = DBNull.Value;
            Rows["bill_text"] = DBNull.Value;

            Rows["Bill_IsBillLinked"] = 1;
            // Bill_col1 holds the purchase date as text in day-month-year form, such as
            // "05-Mar-2024" style output.
            Rows["Bill_col1"] = Strings.Format(Convert.ToDateTime(Purchasedate), "dd-MMM-yyyy");

            // When removeAddAdditionalpaymentamt is set, the additional payment is taken out of
            // the billed amount, and each side is rounded before subtracting. With posdecimal 2, a
            // BillingAmt of 100.456 and an Additionalpaymentamt of 10.004 give 100.46 - 10.00 =
            // 90.46.
            if (removeAddAdditionalpaymentamt)
            {
                Rows["Bill_col2"] = Math.Round(Convert.ToDecimal(BillingAmt), posdecimal) - Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal);
            }
            else
            {
                Rows["Bill_col2"] = Math.Round(Convert.ToDecimal(BillingAmt), posdecimal);
            }

            // Bill_col3 is the sum of adpy_comuteAmount over all additional payments plus
            // getTotalTax for the member, rounded to posdecimal and stored as a string. For
            // example, amounts of 5 and 7.5 with a tax of 2.25 give "14.75" at 2 decimals. A null
            // EntAdditionalPayments adds nothing.
            decimal AdditionAmt = 0;
            if (EntAdditionalPayments != null)
                foreach (ClsAdditionalPaymentData entadditional in EntAdditionalPayments)
                {
                    AdditionAmt += Convert.ToDecimal(entadditional.adpy_comuteAmount);
                }

            Rows["Bill_col3"] = Convert.ToString(Math.Round(Convert.ToDecimal(AdditionAmt) + getTotalTax(Memberid, Tenantid), posdecimal));

            // Bill_col4 holds "1" for a group bill. Otherwise it holds DBNull.
            if (GroupBilling == false)
            {
                Rows["Bill_col4"] = DBNull.Value;
            }
            else
            {
                Rows["Bill_col4"] = "1";
            }
            Rows["Bill_col5"] = null;
            Rows["Bill_col6"] = null;
            Rows["Bill_col7"] = null;
            Rows["Bill_col11"] = strNewNumber;
            Rows["Bill_col12"] = strGeneratedNo;
            Rows["bill_col14"] = null;
            Rows["Bill_col15"] = null;
            Rows["Bill_col20"] = ExternalBillno;
            Rows["bill_billed_at_center"] = BillAtId;
            Rows["bill_BillType"] = offerbilltype;
            Rows["BillOwner"] = BillOwner;

            return Table;
        }

        /// <summary>
        /// This is the point-of-sale version of GetBill_Value. It fixes the status to "Billed",
        /// uses 0 for the group, master and linked flags, and leaves Bill_col2 empty. Bill_col3 is
        /// the same sum of additional payments and tax, rounded, but here it is stored as a decimal
        /// instead of a string.
        /// </summary>
        public DataTable GetBill_Value_POS()
        {
            GenerateNumbering("bill", Purchasedate);
            DataTable Table = Billing_TableStructure();

            DataRow Rows = Table.NewRow();

            Table.Rows.Add(Rows);

            Rows["Bill_TenantId"] = Tenantid;
            Rows["Bill_BillMemberName"] = Billingname;
            Rows["Bill_MemberCommonID"] = Memberid;
            Rows["Bill_InstallmentType"] = null;
            Rows["Bill_Comments"] = "";
            Rows["Bill_OrigenalType"] = "Original";
            Rows["Bill_CreatedBy"] = Userid;
            Rows["Bill_CreatedDate"] = Common.ToDateTime(CurrentDateTime);
            Rows["Bill_Notes"] = null;
            Rows["Bill_Status"] = "Billed";
            Rows["Bill_GroupId"] = 0;
            Rows["Bill_Products"] = "";
            Rows["Bill_MasterID"] = 0;
            Rows["bill_text"] = null;
            Rows["Bill_IsBillLinked"] = 0;
            Rows["Bill_col1"] = Strings.Format(Convert.ToDateTime(Purchasedate), "dd-MMM-yyyy");
            Rows["Bill_col2"] = null;

            decimal AdditionAmt = 0;
            if (EntAdditionalPayments != null)
                foreach (ClsAdditionalPaymentData entadditional in EntAdditionalPayments)
                {
                    AdditionAmt += Convert.ToDecimal(entadditional.adpy_comuteAmount);
                }
            AdditionAmt += getTotalTax(Memberid, Tenantid);

            Rows["Bill_col3"] = Math.Round(AdditionAmt, posdecimal);
            Rows["Bill_col4"] = "";
            Rows["Bill_col5"] = "";
            Rows["Bill_col6"] = "";
            Rows["Bill_col7"] = "";
            Rows["Bill_col11"] = strNewNumber;
            Rows["Bill_col12"] = strGeneratedNo;
            Rows["bill_col14"] = null;
            Rows["Bill_col15"] = null;
            Rows["Bill_col20"] = ExternalBillno;
            Rows["bill_billed_at_center"] = BillAtId;
            Rows["bill_BillType"] = offerbilltype;
            Rows["BillOwner"] = BillOwner;

            return Table;
        }

        /// <summary>
        /// Returns false when any campaign-linked membership line has a net cost that differs from
        /// its base cost while the user's settings do not allow discounts on campaigns. Every line
        /// that fails gets its Message set. The loop does not stop at the first failure, so all
        /// offending lines are marked.
        /// </summary>
        private bool ValidateCampaignDiscount()
        {
            bool result = true;

            DataTable dt = new DataTable();
            DataTable dtUserSettings = new DataTable();
            bool UserDis_OnCampaign = false;

            ClsMembershipData[] EntmemberData = SetCampaignData();
            dtUserSettings = MemberCommonDAL.getTenantUserSettings(Convert.ToString(Userid), Convert.ToString(Companyid), Convert.ToString(Tenantid));

            // Only the first settings row is read. A missing row or a DBNull flag leaves
            // UserDis_OnCampaign false, which means campaign discounts are not allowed.
            if (dtUserSettings.Rows.Count > 0)
            {
                if (!dtUserSettings.Rows[0]["UserDis_OnCampaign"].Equals(DBNull.Value))
                {
                    UserDis_OnCampaign = Convert.ToBoolean(dtUserSettings.Rows[0]["UserDis_OnCampaign"]);
                }
            }

            for (int count = 0; count <= EntmemberData.Length - 1; count++)
            {
                // A line counts as campaign-linked only when campaignid is neither empty nor "0".
                if (!(string.IsNullOrEmpty(EntmemberData[count].campaignid) | EntmemberData[count].campaignid == "0"))
                {
                    if (!UserDis_OnCampaign)
                    {
                        if (EntmemberData[count].basecost != EntmemberData[count].netcost)
                        {
                            EntmemberData[count].Message = "Please enter Activation date";
                            result = false;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// These static overloads pass straight through to MemberCommonDAL. The overloads that take
        /// a MySqlTransaction let the numbering queries run inside the caller's open transaction,
        /// so a number read there belongs to the same unit of work as the bill or receipt insert.
        /// </summary>
        public static DataTable GetbillsandpaymentsNumberingFormat(MySqlParameter[] param)
        {
            return MemberCommonDAL.GetbillsandpaymentsNumberingFormat(param);
        }

        public static DataTable GetbillsandpaymentsNumberingFormat(MySqlParameter[] param, MySqlTransaction tran)
        {
            return MemberCommonDAL.GetbillsandpaymentsNumberingFormat(param, tran);
        }

        public static DataTable GetNextNumberForBillsandPayment(MySqlParameter[] param)
        {
            return MemberCommonDAL.GetNextNumberForBillsandPayment(param);
        }

        public static DataTable GetNextNumberForBillsandPayment(MySqlTransaction tran, MySqlParameter[] param)
        {
            return MemberCommonDAL.GetNextNumberForBillsandPayment(tran, param);
        }

        public static DataTable GetNextNumberForReceiptMaster(MySqlParameter[] param)
        {
            return MemberCommonDAL.GetNextNumberForReceiptMaster(param);
        }

        public static DataTable GetNextNumberForReceiptMaster(MySqlTransaction tran, MySqlParameter[] param)
        {
            return MemberCommonDAL.GetNextNumberForReceiptMaster(tran, param);
        }

        public static DataTable GetNextNumberForReceiptLinkMaster(MySqlParameter[] param)
        {
            return MemberCommonDAL.GetNextNumberForReceiptLinkMaster(param);
        }

        public static DataTable GetNextNumberForReceiptLinkMaster(MySqlTransaction tran, MySqlParameter[] param)
        {
            return MemberCommonDAL.GetNextNumberForReceiptLinkMaster(tran, param);
        }

        public static DataTable getTenantUserSettings(string userid, string companyid, string tenantId)
        {
            return MemberCommonDAL.getTenantUserSettings(userid, companyid, tenantId);
        }

        public static DataSet get_gymParameter(string parametre, string TENANTID)
        {
            return MemberCommonDAL.gymparam_getall(parametre, TENANTID);
        }

        /// <summary>
        /// Encrypts text with Rijndael using a key and IV derived from the DecryptKey app setting,
        /// and returns Base64. The text is first encoded as UTF-16 (Encoding.Unicode).
        /// DecryptWithKey must use the same encoding and derivation to reverse it.
        /// </summary>
        public static string EncryptWithKey(string InputText)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();
            string PassPhrase = ConfigurationManager.AppSettings["DecryptKey"];
            byte[] PlainText = System.Text.Encoding.Unicode.GetBytes(InputText);
            // The salt is the ASCII text of the passphrase's length, not the passphrase itself.
            // For example, a 12-character passphrase gives the salt bytes of "12".
            byte[] SaltValue = System.Text.Encoding.ASCII.GetBytes(PassPhrase.Length.ToString());
            PasswordDeriveBytes SecretKey = new PasswordDeriveBytes(PassPhrase, SaltValue);
            // PasswordDeriveBytes yields successive bytes on each GetBytes call. The first 32
            // bytes become the key and the next 16 become the IV, so this call order must match
            // the one in DecryptWithKey.
            ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor(SecretKey.GetBytes(32), SecretKey.GetBytes(16));
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, Encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(PlainText, 0, PlainText.Length);
            // FlushFinalBlock writes the padded last block, and the memory stream is read only
            // after that. Without it the Base64 output would be missing its final block.
            cryptoStream.FlushFinalBlock();
            byte[] CipherBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();

            return Convert.ToBase64String(CipherBytes);
        }

        /// <summary>
        /// Reverses EncryptWithKey using the same salt and key/IV derivation. Any failure, such as
        /// input that is not Base64 or is not valid ciphertext, is caught, and the original input
        /// string is returned unchanged.
        /// </summary>
        public static string DecryptWithKey(string InputText)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();
            string PassPhrase = ConfigurationManager.AppSettings["DecryptKey"];
            string DecryptedData = null;
            try
            {
                byte[] EncryptedData = Convert.FromBase64String(InputText);
                byte[] SaltValue = System.Text.Encoding.ASCII.GetBytes(PassPhrase.Length.ToString());
                PasswordDeriveBytes SecretKey = new PasswordDeriveBytes(PassPhrase, SaltValue);
                ICryptoTransform Decryptor = RijndaelCipher.CreateDecryptor(SecretKey.GetBytes(32), SecretKey.GetBytes(16));

                MemoryStream memoryStream = new MemoryStream(EncryptedData);
                CryptoStream cryptoStream = new CryptoStream(memoryStream, Decryptor, CryptoStreamMode.Read);
                // The buffer is sized to the ciphertext length, which is always at least as long
                // as the plaintext. Only the DecryptedCount bytes that the single Read call
                // returns are turned back into a string.
                byte[] PlainText = new byte[EncryptedData.Length];
                int DecryptedCount = cryptoStream.Read(PlainText, 0, PlainText.Length);
                memoryStream.Close();
                cryptoStream.Close();
                DecryptedData = Encoding.Unicode.GetString(PlainText, 0, DecryptedCount);
            }
            catch
            {
                DecryptedData = InputText;
            }
            return DecryptedData;
        }

        /// <summary>
        /// Links a loyalty card to the member inside the caller's transaction, ObjPriTran. Nothing
        /// happens unless a card number is given and isloyalty is exactly "1". The program code and
        /// status are both fixed at 1.
        /// </summary>
        public void FunLinkLoyaltyCard(MySqlTransaction ObjPriTran, int IntPriMemberID, string mobileno, string loyaltycardno, string isloyalty)
        {
            if (!(string.IsNullOrEmpty(loyaltycardno)) && (isloyalty == "1"))
            {
                LoyaltyProgramInfo lpinfo = new LoyaltyProgramInfo();
                lpinfo.LoyaltyProgramCode = 1;
                lpinfo.LoyaltyProgramCardNo = loyaltycardno;
                lpinfo.TenantID = Tenantid;
                lpinfo.MemberID = IntPriMemberID;
                lpinfo.MobileNo = mobileno;
                lpinfo.Status = 1;
                lpinfo.CreatedBy = Userid;
                lpinfo.CreatedDate = CurrentDateTime;
                LoyaltyProgram.FunLinkLoyaltyCard(ObjPriTran, lpinfo);
            }
        }

        /// <summary>
        /// GET Free Package Id and campaignId from database - TAL-9217
        /// </summary>
        /// <param name="packageId"></param>
        /// <param name="campaignid"></param>
        public void GetFreePackage_campaignId(ref string packageId, ref string campaignid, ref string productid, ref string FreeProductid, ref string items)
        {
            // Runs the free-membership lookup with the tenant and the Temp_* names from app
            // settings. When the lookup returns rows, the first row overwrites campaignid,
            // packageId, productid and FreeProductid. With no rows, all four ref values keep
            // whatever the caller passed in. The items argument is not touched.
            DataTable dt = new DataTable();

            MySqlParameter[] param = new MySqlParameter[6];
            param[0] = new MySqlParameter("@Tenantid", Tenantid);
            param[1] = new MySqlParameter("@AllTenantId", ConfigurationManager.AppSettings["Temp_Centerids"]);
            param[2] = new MySqlParameter("@productName_new", ConfigurationManager.AppSettings["Temp_productname_new"]);
            param[3] = new MySqlParameter("@PackageName", ConfigurationManager.AppSettings["Temp_PackageName"]);
            param[4] = new MySqlParameter("@CampaignName", ConfigurationManager.AppSettings["Temp_CampaignName"]);
            param[5] = new MySqlParameter("@ProductName", ConfigurationManager.AppSettings["Temp_ProductName"]);

            MySqlConnection con = DataProvider.GetConnection();
            dt = SqlHelper.ExecuteDataset(con, "Proc_GetFreeMembership_FORDalmetra", param).Tables[0];
            if (dt.Rows.Count > 0)
            {
                campaignid = dt.Rows[0]["CampaignId"].ToString();
                packageId = dt.Rows[0]["packageId"].ToString();
                productid = dt.Rows[0]["Productid"].ToString();
                FreeProductid = dt.Rows[0]["FreeProductid"].ToString();
            }
            

        }

        /// <summary>
        /// Offer Mapping is defined, only in such case will be assign activities/ Products for free. - TAL-9303
        /// </summary>
        /// <param name="dtOfferData"></param>
        /// <returns></returns>
        public bool Check_IfPackage_FromCampaign_Contains(ClsMembershipData[] MembershipData, ref DataTable dtOfferData)
        {
            // Builds one offer-mapping request row for each run of consecutive membership lines
            // that share the same groupid, serializes the rows to JSON, and loads the stored
            // procedure's result into dtOfferData. It returns true only when exactly one offer row
            // comes back.
            bool flag = false;

            string strProductId = "";
            string strPackageid = "";
            string strCampaignId = "";
            string strGroupId = "";

            DataTable dt = new DataTable();
            dt.Columns.Add("Tenantid");
            dt.Columns.Add("CampaignId");
            dt.Columns.Add("RecordType");
            dt.Columns.Add("RecordFromId");

            if (MembershipData != null)
            {
                for (int count = 0; count <= MembershipData.Length - 1; count++)
                {
                    // Only the first line of each consecutive run of equal groupid adds a row.
                    // Because strGroupId starts as "", the first line is skipped only if its own
                    // groupid converts to "".
                    if (strGroupId == Convert.ToString(MembershipData[count].groupid))
                    {

                    }
                    else
                    {
                        strProductId = Convert.ToString(MembershipData[count].Mepi_ProductID);
                        strPackageid = Convert.ToString(MembershipData[count].Mepi_packageId);
                        strCampaignId = Convert.ToString(MembershipData[count].Mepi_CampaignID);

                        DataRow dr;
                        dr = dt.NewRow();

                        dr["Tenantid"] = Convert.ToString(Tenantid);
                        dr["CampaignId"] = strCampaignId;
                        // A package id above 0 makes the request a Package lookup keyed by that
                        // package. Otherwise it is a Product lookup keyed by the product id.
                        // Convert.ToInt32 throws if the package id text is empty or not numeric.
                        if (Convert.ToInt32(strPackageid) > 0)
                        {
                            dr["RecordType"] = "Package";
                            dr["RecordFromid"] = strPackageid;
                        }
                        else
                        {
                            dr["RecordType"] = "Product";
                            dr["RecordFromid"] = strProductId;
                        }

                        dt.Rows.Add(dr);

                        strGroupId = Convert.ToString(MembershipData[count].groupid);
                    }
                }
            }

            // JsonConvert writes a DataTable as a JSON array of row objects keyed by column name.
            // That array is what the stored procedure receives as @tvpOfferMappingData.
            string jsonString = JsonConvert.SerializeObject(dt);

            MySqlParameter param = new MySqlParameter("@tvpOfferMappingData", jsonString);
            MySqlConnection con = new MySqlConnection(DataProvider.GetConnectionString());
            MySqlDataReader dr1 = SqlHelper.ExecuteReader(con, "OfferMapping_GetData", param);
            dtOfferData.Load(dr1);
            // Zero rows, or more than one row, both count as no usable offer.
            if (dtOfferData.Rows.Count == 1)
                flag = true;
            else
                flag = false;

            return flag;
        }

        /// <summary>
        /// After a bill is saved, records on it the free campaign, package and product chosen by
        /// setFreeMembership. The update runs only when BlnCreateDynamic_FreeBill is set, the
        /// tenant is in Temp_Centerids, and both Temp_PackageName and Temp_CampaignName are
        /// configured. It runs in the class's tran transaction.
        /// </summary>
        public void FreeMembership(string iBill)
        {
            if (BlnCreateDynamic_FreeBill)
            {
                // Matching wraps the tenant id in commas, so the setting needs a leading and a
                // trailing comma. For example, ",5,12," matches tenant 12 through ",12,", while
                // "5,12" matches neither tenant 5 nor tenant 12.
                if (ConfigurationManager.AppSettings["Temp_Centerids"].Contains("," + Tenantid + ",")) // ----> Multi company
                {
                    if (!string.IsNullOrEmpty(Convert.ToString(ConfigurationManager.AppSettings["Temp_PackageName"]))
                        & !string.IsNullOrEmpty(Convert.ToString(ConfigurationManager.AppSettings["Temp_CampaignName"])))
                    {
                        MySqlParameter[] param = new MySqlParameter[5];
                        param[0] = new MySqlParameter("@Billid", iBill);
                        param[1] = new MySqlParameter("@Bill_FromCampaignId", Free_CampaignId);
                        param[2] = new MySqlParameter("@FromPackageId", Free_PackageId);
                        param[3] = new MySqlParameter("@Free_ToMemberId", null);
                        param[4] = new MySqlParameter("@Free_ToProductId", Free_Productid);


                        SqlHelper.ExecuteNonQuery(tran, "Proc_UpdateBilling_forDalmetra", param);
                    }

                }
            }
        }

        /// <summary>
        /// For tenants listed in Temp_Centerids, looks up the offer mapping for EntMemberships and
        /// stores the result in BlnCreateDynamic_FreeBill and the Free_* fields that FreeMembership
        /// reads later. For other tenants, all of these fields are left untouched.
        /// </summary>
        public void setFreeMembership()
        {
            int PointOfSaleId = 0;
            int campid = 0;
            int Productid = 0;
            DataTable DtOffers = new DataTable();
            if (ConfigurationManager.AppSettings["Temp_Centerids"].Contains("," + Tenantid + ",")) // ----> Multi company
            {
                BlnCreateDynamic_FreeBill = Check_IfPackage_FromCampaign_Contains(EntMemberships, ref DtOffers);
                if (BlnCreateDynamic_FreeBill)
                {
                    // The single offer row's RecordToId goes into the package id when RecordType
                    // is "package", compared case-insensitively. Otherwise it goes into the
                    // product id. The field that is not chosen stays 0.
                    campid = Convert.ToInt32(DtOffers.Rows[0]["CampaignId"]);
                    if (Convert.ToString(DtOffers.Rows[0]["RecordType"]).ToLower() == "package")
                        PointOfSaleId = Convert.ToInt32(DtOffers.Rows[0]["RecordToId"]);
                    else
                        Productid = Convert.ToInt32(DtOffers.Rows[0]["RecordToId"]);
                }

                // When no single offer was found, the Free_* fields are still reset to 0 for
                // listed tenants. This clears any values from an earlier call.
                Free_PackageId = PointOfSaleId;
                Free_CampaignId = campid;
                Free_Productid = Convert.ToString(Productid);
            }
        }
    }
}
