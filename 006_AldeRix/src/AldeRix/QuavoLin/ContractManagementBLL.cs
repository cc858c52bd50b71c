/*
 * Business-layer entry points for contracts, mostly thin wrappers that build MySqlParameter arrays
 * or pass DataTables to ContractManagementDAL and rethrow any exception. The main logic is the
 * recurring-billing download: getmembertokanBLL checks whether the cycle may be downloaded,
 * fetches member rows, splits them into one table per batch by OfflineType (1 or 2), validates
 * type 1 batches with FunValidateRecurringData, creates a random token and records the download
 * with the token on every stored row. The response side (getfilterData,
 * getfilterData_SURETRANSACT) turns bank rows back into customer id, bill id, response code and
 * re-encrypted card number. Card numbers are decrypted only to build batch tables and are
 * encrypted again before anything is stored. Two static fields are shared by every caller: a
 * testing flag and a cached response-code table.
 */
namespace AldeRix.QuavoLin
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using AldeRix.VelneVik;
    using MySql.Data.MySqlClient;
    using Newtonsoft.Json;
    using System.Text;
    using Microsoft.ApplicationBlocks.Data;
    using AldeRix.CylaRio;
    using System.Globalization;
    using System.Linq.Expressions;
    using System.Security.Cryptography;

    /// <summary>
    /// Most members are static; the instance methods further down each create a new
    /// ContractManagementDAL per call and keep no state of their own.
    /// </summary>
    public class ContractManagementBLL
    {
        /// <summary>
        /// When true, getmembertokanBLL still builds and returns the batch tables and the token but
        /// skips storing the download record, so errormsg is never set from the storage result.
        /// </summary>
        public static bool isinternaltesting = false;
        /// <summary>
        /// Response-code table whose first row and first column hold a JSON mapping.
        /// getfilterData_SURETRANSACT reloads it on every call and SURETRANSACT_ResponseReason
        /// reloads it only when it is empty. Being static, it is shared by every caller and thread.
        /// </summary>
        public static DataTable _dtSABankResposeCode = new DataTable();
        /// <summary>
        /// Pass-through: the DAL takes the transaction first, so the argument order is swapped
        /// here. The caller owns the transaction and its commit or rollback.
        /// </summary>
        public static DataTable createContract(DataTable Dt,MySqlTransaction tran)
        {
            return ContractManagementDAL.createContract(tran, Dt);
        }
        public static DataTable updateContract(DataTable Dt, MySqlTransaction tran)
        {
            return ContractManagementDAL.updateContract(tran, Dt);
        }
        /// <summary>
        /// Pass-through that returns the DAL's integer result unchanged. It runs inside the
        /// caller's transaction.
        /// </summary>
        public static int addPPAToContract(MySqlTransaction tran, DataTable dtcontractproducts, DataTable dtadditionalpayment)
        {
            return ContractManagementDAL.addPPAToContract(tran, dtcontractproducts, dtadditionalpayment);
        }
        /// <summary>
        /// Same pattern as the other wrappers. Returns the DAL's result, or 0 only if the call is
        /// never reached; exceptions propagate to the caller.
        /// </summary>
        public static int insertcontractmasterBLL(DataTable Dt, MySqlTransaction tran)
        {
            int i = 0;
            try
            {
                i = ContractManagementDAL.insertcontractmasterDAL(tran, Dt);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return i;
        }
        /// <summary>
        /// Update counterpart of insertcontractmasterBLL, run inside the caller's transaction.
        /// </summary>
        public static int updatecontractmasterBLL(DataTable updt, MySqlTransaction tran)
        {
            int i = 0;
            try
            {
                i = ContractManagementDAL.updatecontractmasterDAL(tran, updt);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return i;
        }
        /// <summary>
        /// Returns the batch tables for one tenant and billing cycle, or an empty DataSet with
        /// errormsg set. The checks run in order: already downloaded, then no tables from the DAL,
        /// then no rows. For example, with rows present but OfflineType 3, getpartitiontable yields
        /// an empty set and nothing matches in the switch, so i stays 0. The caller gets an empty
        /// DataSet, a fresh token and "some error", unless internal testing is on.
        /// </summary>
        public static DataSet getmembertokanBLL(int tenantid, string EffectivDate, int downloadedby, DateTime DownloadedDate, string successresponse, ref string tokenset, ref string errormsg, int OfflineType)
        {
            DataSet dsmasterdata = new DataSet();
            DataSet _dsvalidmembers = new DataSet();
            DataSet _dspartionedtable = new DataSet();
            DataSet _dsfinaldata = new DataSet();
            int i = 0;
            try
            {
                // EffectivDate must parse as a date; an unparseable string throws here and reaches
                // the caller through the catch below.
                MySqlParameter[] _param = {
                new MySqlParameter("@Tenantid", tenantid),
                new MySqlParameter("@EffectivDate", Common.ToDateTime( EffectivDate)),
                    new MySqlParameter("@successresponse", successresponse)
                                          };
                // The check runs before any fetch, so a cycle that BLLveriystoredownloaddata
                // rejects costs no data query.
                if (BLLveriystoredownloaddata(tenantid, Convert.ToDateTime(EffectivDate), successresponse))
                {
                    dsmasterdata = ContractManagementDAL.getmembertokedetailsDAL(_param);
                    if (dsmasterdata.Tables.Count > 0)
                    {
                        if (dsmasterdata.Tables[0].Rows.Count > 0)
                        {
                            // Splits the fetched rows into one table per batch. The shape of each
                            // table depends on OfflineType.
                            _dspartionedtable = getpartitiontable(dsmasterdata, OfflineType);
                            if (OfflineType == 1) //middle east
                            {
                                // FunValidateRecurringData marks rows in place and returns the
                                // DataSet it was given. _dsvalidmembers and _dspartionedtable are
                                // therefore the same object, and type 1 stores the validated rows.
                                _dsvalidmembers = FunValidateRecurringData(_dspartionedtable);
                                _dsfinaldata = _dsvalidmembers;
                            }
                            else if (OfflineType == 2) // sure transact
                            {
                                _dsfinaldata = _dspartionedtable;
                            }
                            // The token is made before storing, so the same value is written to
                            // every stored row and handed back to the caller through tokenset.
                            tokenset = generatezippassword();
                            if (isinternaltesting == false)
                            {
                                switch (OfflineType)
                                {
                                    case 1:
                                        i = StoreDownloadedDataBLL(_dsvalidmembers, tokenset, Convert.ToDateTime(EffectivDate), downloadedby, DownloadedDate, Convert.ToString(tenantid));
                                        break;
                                    case 2:
                                        i = StoreDownloadedDataBLL_SURETRANSACT(_dspartionedtable, tokenset, Convert.ToDateTime(EffectivDate), downloadedby, DownloadedDate, Convert.ToString(tenantid));
                                        break;
                                }
                                // A DAL result of zero or less counts as failure, but the built
                                // data is still returned, so callers must check errormsg as well
                                // as the DataSet.
                                if (i <= 0)
                                    errormsg = "some error";
                            }
                        }
                        else
                        {
                            errormsg = "There is no file to download";
                        }
                    }
                    else
                    {
                        errormsg = "Something went wrong, Please contact Alderix";
                    }
                }
                else
                {
                    errormsg = "This file is already downloaded.";
                }
            }
            catch (Exception ex)
            {
                // The local DataSets are disposed before the exception is rethrown. Nothing is
                // returned on this path.
                _dspartionedtable.Dispose();
                dsmasterdata.Dispose();
                throw (ex);
            }
            return _dsfinaldata;
        }

        /// <summary>
        /// Decides whether a cycle may be downloaded. It returns false only when the DAL's first
        /// table has rows and its second table has none. No tables, an empty first table, or rows
        /// in both tables give true. Reading Tables[1] assumes the DAL returns a second table
        /// whenever the first has rows.
        /// </summary>
        private static bool BLLveriystoredownloaddata(int tenantid, DateTime billingcycledate, string successresponse)
        {
            DataSet ds = new DataSet();
            bool isverified = true;
            try
            {
                MySqlParameter[] _param = {
                new MySqlParameter("@Tenantid", tenantid),
                new MySqlParameter("@billingcycleDate", billingcycledate),
                 new MySqlParameter("@successresponse", successresponse)
                                          };
                ds = ContractManagementDAL.DALveriystoredownloaddata(_param);
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            isverified = true;
                        }
                        else
                        {
                            isverified = false;
                        }
                    }
                    else
                    {
                        isverified = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return isverified;
        }

        /// <summary>
        /// Dispatches on OfflineType. Any value other than 1 or 2 returns an empty DataSet, which
        /// the caller treats as nothing to return.
        /// </summary>
        private static DataSet getpartitiontable(DataSet dts, int OfflineType)
        {
            DataSet _dspartioning = new DataSet();
            switch (OfflineType)
            {
                case 1://'middle east
                    _dspartioning = getMiddleEastpartitiontable(dts);
                    break;
                case 2://sure transact
                    _dspartioning = getSURETRANSACTpartitiontable(dts);
                    break;
                default:
                    break;
            }
            return _dspartioning;
        }
        /// <summary>
        /// Tables[0] holds the member rows and Tables[1] the batch RIDs. Each RID in Tables[1]
        /// becomes a table named "dt1", "dt2", and so on, in row order, holding the Tables[0] rows
        /// with that RID. For RIDs 5 and 7 the result is dt1 with the RID=5 rows and dt2 with the
        /// RID=7 rows. A RID with no member rows still yields an empty table. The caller's
        /// Tables[0] is changed in place.
        /// </summary>
        private static DataSet getMiddleEastpartitiontable(DataSet dts)
        {
            DataSet _dspartioning = new DataSet();
            int j = 0; DataTable dt1 = new DataTable(); DataTable dt2 = new DataTable();
            dt1 = dts.Tables[0];
            foreach (DataRow row in dt1.Rows)
            {
                // Card numbers are decrypted in the caller's table. Every table produced below
                // therefore carries plain card numbers until setDataforstoringdownloadingdata
                // encrypts them again.
                row["CardNo"] = Common.DecryptWithKeyNEW(Convert.ToString(row["CardNo"]), "YOUR_CARD_KEY");
            }
            // Commits the decrypted values so the copies made through the DataView carry them as
            // current, unmodified data.
            dt1.AcceptChanges();
            dt2 = dts.Tables[1];
            DataView dv = new DataView(dt1);
            foreach (DataRow item in dt2.Rows)
            {
                j = j + 1;
                DataTable pdt = new DataTable();
                // The RID is converted to an integer so the filter expression compares numbers,
                // not text.
                dv.RowFilter = "RID=" + Convert.ToInt32(item["RID"]);
                pdt = dv.ToTable();
                pdt.TableName = "dt" + j;
                // RID is used only for grouping and is dropped from each output table.
                pdt.Columns.Remove("RID");
                pdt.AcceptChanges();
                _dspartioning.Tables.Add(pdt);
            }
            return _dspartioning;
        }
        /// <summary>
        /// Builds one file-style table per row of Tables[1], where each row is a pair of
        /// EffectiveDate and mk_trackingcode. Header values sit in the column names, each detail
        /// row is one member payment, and a last row with type 99 carries the totals. Distinct
        /// effective dates are numbered from 1 in descending order, so the latest date gets 1. A
        /// pair on the second-latest date with code "oneday" is named "2m - ONEDAY".
        /// </summary>
        private static DataSet getSURETRANSACTpartitiontable(DataSet dts)
        {
            DataSet _dspartioning = new DataSet();
            try
            {
                var grp = dts.Tables[1].AsEnumerable().Select(t => t.Field<DateTime>("EffectiveDate")).OrderByDescending(o => o).Distinct().ToList();
                var dict = new Dictionary<int, DateTime>();
                int j = 0;
                for (int i = 0; i < grp.Count; i++)
                {
                    dict.Add((i + 1), grp[i]);
                }
                foreach (DataRow item in dts.Tables[1].Rows)
                {
                    // Rows match only on an exact EffectiveDate and an exact tracking code. A pair
                    // with no matching rows produces no table.
                    var datarows = dts.Tables[0].Select().Where(r1 => (r1.Field<DateTime>("EffectiveDate") == item.Field<DateTime>("EffectiveDate")) && (r1.Field<string>("mk_trackingcode") == item.Field<string>("mk_trackingcode")));
                    if (datarows.Count() > 0)
                    {
                        DataTable dt1 = datarows.CopyToDataTable();
                        // Amt (sum of Amount) and newPid (row count) feed the trailer row added
                        // after the details.
                        decimal Amt = dt1.Select().Select(t => t.Field<decimal>("Amount")).Sum();
                        int newPid = dt1.Rows.Count;
                        // Header values become column names: type "00", today's date as yyyyMMdd,
                        // merchant code, merchant account and the tracking code, then two blank
                        // columns. The blank columns are named with one and two spaces because
                        // column names must be unique. StoreDownloadedDataBLL_SURETRANSACT later
                        // reads the tracking code back from Columns[4].ColumnName.
                        DataTable dtn = new DataTable();
                        dtn.Columns.Add("\t" + Convert.ToString("00"));
                        dtn.Columns.Add("\t" + DateTime.Now.ToString("yyyy-MM-dd").Replace("-", ""));
                        dtn.Columns.Add("\t" + Convert.ToString(item["obfs_merchantifccode"]));
                        dtn.Columns.Add("\t" + Convert.ToString(item["obfs_merchantaccountnumber"]));
                        dtn.Columns.Add(Convert.ToString(item["mk_trackingcode"]));
                        dtn.Columns.Add(" ");
                        dtn.Columns.Add("  ");
                        // The date always comes from the same table the ranks were built from, so
                        // a rank is always found. FirstOrDefault would give 0 only if it were not.
                        int day = dict.Where(o => o.Value == Convert.ToDateTime(item["EffectiveDate"])).Select(o => o.Key).FirstOrDefault();

                        string batchname = day.ToString() + "m - " + Convert.ToString(item["mk_trackingcode"]).ToUpper();
                        List<string> lst1 = new List<string>();
                        // Codes are wrapped in commas so that only whole codes match. ",SAMEDAY,"
                        // is found, but a fragment such as "DAY" is not.
                        string trackingtype = ",SAMEDAY,ONEDAY,TWODAY,CREDIT,RTC,";
                        foreach (DataRow item1 in dt1.Rows)
                        {
                            // Transaction type 50 for the listed tracking codes and 55 for any
                            // other. The same list decides EFT or NAEDO when the batch is stored.
                            int transactiontype = trackingtype.Contains("," + Convert.ToString(item1["mk_trackingcode"]).ToUpper() + ",") ? 50 : 55;
                            // The row's effective date as six digits, yyMMdd, used both in the id
                            // string and in its own column.
                            string bat = Convert.ToDateTime(Convert.ToString(item1["EffectiveDate"])).ToString("yy-MM-dd").Replace("-", "");
                            // For a trimmed CustomerID of length L, x is 1 when L is 15 or more,
                            // else 14 - L. PadRight pads only up to a total width of x. Length 5
                            // gives x 9 and four trailing spaces; length 10 gives x 4 and no
                            // padding. The id, padding, a space and the date then form column 4.
                            int x = Convert.ToString(item1["CustomerID"]).Trim().Length >= 15 ? 1 : (14 - (Convert.ToString(item1["CustomerID"]).Trim().Length));
                            string iddd = Convert.ToString(item1["CustomerID"]).Trim().PadRight(x, ' ') + " " + bat;
                            // Seven cells match the seven header columns: type, tab plus branch
                            // code left-padded with zeros to 6, tab plus decrypted card,
                            // upper-cased name, tab plus id string, tab plus date, and tab plus
                            // amount with two decimals. Replacing '_' with '-' in the id means
                            // readers split customer and bill on '-', and
                            // setDataforstoringdownloadingdata turns it back into '_' before
                            // storing.
                            object[] a = { transactiontype, "\t" + Convert.ToString(item1["mt_ifcbranchcode"]).PadLeft(6, '0'), "\t" + Common.DecryptWithKeyNEW(Convert.ToString(item1["CardNo"]), "YOUR_CARD_KEY"), Convert.ToString(item1["CardHolderName"]).ToUpper(), "\t" + iddd.Replace('_', '-'), "\t" + bat, "\t" + string.Format("{0:0.00}", Math.Round(Convert.ToDecimal(item1["Amount"]), 2)) };
                            dtn.Rows.Add(a);
                        }
                        if (dtn.Rows.Count > 0)
                        {
                            dtn.TableName = batchname;
                            // Trailer row: type 99, the total amount in column 1 and the detail
                            // count in column 2. Readers of these tables skip any row whose first
                            // cell is 99.
                            dtn.Rows.Add(99, "\t" + string.Format("{0:0.00}", Math.Round(Amt, 2)), newPid, "", "", "", "");
                            _dspartioning.Tables.Add(dtn);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return _dspartioning;
        }
        /// <summary>
        /// Pass-through of the add-payment master fields, all as strings, plus a child table,
        /// inside the caller's transaction. Any parsing or validation of the strings happens in the
        /// DAL.
        /// </summary>
        public static int insertaddpaymstBLL(MySqlTransaction tran, string companyid, string tenantid, string bpap_name, string bpap_status, string bpap_comp_type, string comp_def_amt, string group, string compulsory, string numberoftimes, string Serviceowner, string tallymap, string pickcolor, string pickicon, string bpap_Level, string createdby, string createdDate, string multiplicity, string nonmember_compamt, DataTable dt_SC_addpaymst)
        {
            int status = 0;
            try
            {
                status = ContractManagementDAL.insertaddpaymstDAL(tran, companyid, tenantid, bpap_name, bpap_status, bpap_comp_type, comp_def_amt, group, compulsory, numberoftimes, Serviceowner, tallymap, pickcolor, pickicon, bpap_Level, createdby, createdDate, multiplicity, nonmember_compamt, dt_SC_addpaymst);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return status;
        }
        /// <summary>
        /// Same fields as insertaddpaymstBLL plus bpap_id to pick the record to update.
        /// </summary>
        public static int updateaddpaymstBLL(MySqlTransaction tran, string companyid, string tenantid, string bpap_name, string bpap_status, string bpap_comp_type, string comp_def_amt, string group, string compulsory, string numberoftimes, string Serviceowner, string tallymap, string pickcolor, string pickicon, string bpap_Level, string createdby, string createdDate, string multiplicity, string nonmember_compamt, string bpap_id, DataTable dt_SC_addpaymst)
        {
            int status = 0;
            try
            {
                status = ContractManagementDAL.updateaddpaymstDAL(tran, companyid, tenantid, bpap_name, bpap_status, bpap_comp_type, comp_def_amt, group, compulsory, numberoftimes, Serviceowner, tallymap, pickcolor, pickicon, bpap_Level, createdby, createdDate, multiplicity, nonmember_compamt, bpap_id, dt_SC_addpaymst);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return status;
        }
        /// <summary>
        /// Pass-through for a sales commission plan and its incentive rows inside the caller's
        /// transaction.
        /// </summary>
        public static int insertsalescomdataBLL(MySqlTransaction tran, string _tenantid, string _startdate, string _enddate, string _planname, string _status, string _createdby, string _createdDate, string _commissionon, DataTable dt_SC_incentiveplan)
        {
            int status = 0;
            try
            {
                status = ContractManagementDAL.insertsalescomdataDAL(tran, _tenantid, _startdate, _enddate, _planname, _status, _createdby, _createdDate, _commissionon, dt_SC_incentiveplan);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return status;
        }
        /// <summary>
        /// Writes contract master, product and additional-payment tables for one tenant in a single
        /// DAL call, so they share the caller's transaction.
        /// </summary>
        public static int insertcontractdetailsBLL(MySqlTransaction tran, DataTable dt_master, DataTable dt_products, DataTable dtadditionalpayment, int tenantid)
        {
            int status = 0;
            try
            {
                status = ContractManagementDAL.insertcontractdetailsDAL(tran, dt_master, dt_products, dtadditionalpayment, tenantid);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return status;
        }

        /// <summary>
        /// Update counterpart of insertcontractdetailsBLL, with the same four tables and the same
        /// transaction rule.
        /// </summary>
        public static int updatecontractdetailsBLL(MySqlTransaction tran, DataTable dt_master, DataTable dt_products, DataTable dtadditionalpayment, int tenantid)
        {
            int status = 0;
            try
            {
                status = ContractManagementDAL.updatecontractdetailsDAL(tran, dt_master, dt_products, dtadditionalpayment, tenantid);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return status;
        }
        /// <summary>
        /// Replaces or updates the additional payments of one contract, scoped by tenant and
        /// ContractID.
        /// </summary>
        public static int updatecontractadditionalpaymentBLL(MySqlTransaction tran, DataTable dt_additionalpayment, int tenantid, int ContractID)
        {
            int status = 0;
            try
            {
                status = ContractManagementDAL.updatecontractadditionalpaymentDAL(tran, dt_additionalpayment, tenantid, ContractID);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return status;
        }
        /// <summary>
        /// Looks up one contract by id within a tenant. The DAL decides what an unknown id returns.
        /// </summary>
        public static DataSet getcontractmasterBLL(int contractid, int tenantid)
        {
            DataSet ds = new DataSet();
            try
            {
                MySqlParameter[] param = {
                                         new MySqlParameter("@contractid",contractid ),
                                         new MySqlParameter("@tenantid",tenantid )
                                         };
                ds = ContractManagementDAL.getcontractmasterDAL(param);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return ds;
        }
        /// <summary>
        /// Reads the contracts due for renewal in one tenant. A bare throw rethrows without
        /// changing the exception.
        /// </summary>
        public static DataSet getrenewalcontractmastersBLL(int tenantid)
        {
            DataSet ds = new DataSet();
            try
            {
                MySqlParameter[] param = {
                                         new MySqlParameter("@tenantid", tenantid )                                        
                                         };
                ds = ContractManagementDAL.getrenewalcontractmastersDAL(param);
            }
            catch (Exception)
            {
                throw;
            }
            return ds;
        }
        /// <summary>
        /// Calls updateRenwalDataDAL and returns its integer result. The token and success response
        /// are passed through with the update date and user.
        /// </summary>
        public static int updateandactivatecontractBLL(DataTable dt, MySqlTransaction tran, int tenantid, DateTime UpdateDate, int updatedby, string TokeinId, string Successresponse)
        {
            int status = 0;
            try
            {
                status = ContractManagementDAL.updateRenwalDataDAL(tran, dt, tenantid, UpdateDate, updatedby, TokeinId, Successresponse);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return status;
        }
        /// <summary>
        /// Same arguments as updateandactivatecontractBLL, but returns the rows the DAL reports as
        /// updated instead of a count.
        /// </summary>
        public static DataTable updateandactivatecontract_getdataBLL(DataTable dt, MySqlTransaction tran, int tenantid, DateTime UpdateDate, int updatedby, string TokeinId, string Successresponse)
        {
            try
            {
                return ContractManagementDAL.updateRenwalData_GetUpdatedData(tran, dt, tenantid, UpdateDate, updatedby, TokeinId, Successresponse);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Passes the caller's parameters unchanged and has no catch, so exceptions surface
        /// directly.
        /// </summary>
        public static int InsertRccRecordsFieldBLL(MySqlParameter[] param)
        {
            return ContractManagementDAL.InsertRccRecordsFieldDAL(param);
        }

        /// <summary>
        /// Reads the users to contact for an OTP in one company and tenant. The DataSet is disposed
        /// if the call throws.
        /// </summary>
        public static DataSet getuserDetailsforotpBLL(int companyid, int tenantid)
        {
            DataSet ds = new DataSet();
            try
            {
                MySqlParameter[] param = {
                                      new MySqlParameter("@Companyid", companyid),
                                      new MySqlParameter("@Tenantid", tenantid)
                                      };
                ds = ContractManagementDAL.getuserDetailsforotpDAL(param);

            }
            catch (Exception ex)
            {
                ds.Dispose();
                throw (ex);
            }
            return ds;
        }
        public static DataTable validateotprccBLL(string password, int id, int tenantd, int userid)
        {
            DataTable dt = new DataTable();
            try
            {
                MySqlParameter[] param = {
                                      new MySqlParameter("@tenantid", tenantd),
                                      new MySqlParameter("@ID", id),
                                      new MySqlParameter("@password", password),
                                      new MySqlParameter("@userid", userid)
                                      };
                dt = ContractManagementDAL.validateotpDAL(param);
            }
            catch (Exception)
            {
                dt.Dispose();
                throw;
            }
            return dt;
        }
        /// <summary>
        /// Paged bank-file query. Date must parse as a date; startpageindex and maxcount are passed
        /// unchanged for the procedure to page with.
        /// </summary>
        public static DataTable getbankfileBLL(string Tenantid, string Date, string clientsearchoption, string clientsearchval, int startpageindex, int maxcount)
        {
            DataTable dtf = new DataTable();
            try
            {
                MySqlParameter[] param = {
                                          new MySqlParameter("@Tenantid", Tenantid),
                                          new MySqlParameter("@FromDate", Convert.ToDateTime(Date)),
                                           new MySqlParameter("@clientsearchoption", clientsearchoption),
                                          new MySqlParameter("@clientsearchval", clientsearchval),
                                          new MySqlParameter("@startpageindex", startpageindex),
                                          new MySqlParameter("@maxcount", maxcount)        
                                      };
                dtf = ContractManagementDAL.getbankfilepDAL(param);
            }
            catch (Exception)
            {
                dtf.Dispose();
                throw;
            }
            return dtf;
        }

        /// <summary>
        /// Turns bank response rows into CustomerID, ResponseCode, ResponseReason, CreditCardNo,
        /// ExpirationDate and BillID. Each input row needs column 0 as a numeric type, column 2 as
        /// the card, column 4 as the id string with a space after the id, column 8 as the reason
        /// code and column 9 as a yyMMdd date. Rows of type 99 are trailers and are skipped. The
        /// response-code cache is refreshed first, outside the try.
        /// </summary>
        public static DataTable getfilterData_SURETRANSACT(DataTable dt, int Tenantid)
        {
            DataTable dtu = new DataTable();
            MySqlParameter[] param = { new MySqlParameter("TenantID", Tenantid) };
            _dtSABankResposeCode = (ContractManagementDAL.DAL_GetResponseCode(param));
            try
            {
                var result = new DataTable();
                result.Columns.Add("CustomerID");
                result.Columns.Add("ResponseCode");
                result.Columns.Add("ResponseReason");
                result.Columns.Add("CreditCardNo");
                result.Columns.Add("ExpirationDate");
                foreach (DataRow item in dt.Rows)
                {
                    if (Convert.ToInt32(item[0]) == 99)
                        continue;
                    string response_success = Convert.ToInt32(item[0]) == 4 ? "NAEDO" : "EFT";
                    // Column 9 must parse exactly as yyMMdd, or the whole call throws.
                    DateTime EffectiveDate = DateTime.ParseExact(Convert.ToString(item[9]), "yyMMdd", CultureInfo.InvariantCulture);
                    // Keeps the text before the first space, for example "123-45" from "123-45 "
                    // followed by the date. A value with no space makes IndexOf return -1 and
                    // Substring throw.
                    string substr = Convert.ToString(item[4]).Substring(0, (Convert.ToString(item[4]).IndexOf(" ")));
                    Dictionary<string, string> ResponseReason = SURETRANSACT_ResponseReason(Convert.ToString(item[0]), Convert.ToString(item[8]), Tenantid);
                    object[] row = { Convert.ToString(substr), Convert.ToString(ResponseReason["Code"]), (Convert.ToString(ResponseReason["Reason"])), Convert.ToString(item[2]), Convert.ToString("") };
                    result.Rows.Add(row);
                }
                result.AcceptChanges();
                DataView dv = new DataView(result);
                DataTable dt1 = new DataTable();
                // Fixes the column order before BillID is added for the split that follows.
                dt1 = dv.ToTable(false, new string[] { "CustomerID", "ResponseCode", "ResponseReason", "CreditCardNo", "ExpirationDate" });
                dt1.Columns.Add("BillID");
                dt1.AcceptChanges();
                dtu = GetEncryptedcardnumberandproperexpirydate_SURETRANSACT(dt1);
                return dtu;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Always returns a dictionary with keys "Code" and "Reason". Type 4 with reason "00" or
        /// "0" gives AP and "Transaction Successful". Type 4 with "99" gives PD and "Pending".
        /// Anything else gives DP, with the reason looked up in the cached JSON mapping, or empty
        /// when not found. TransactionType must parse as an integer, or Convert.ToInt32 throws.
        /// </summary>
        public static Dictionary<string, string> SURETRANSACT_ResponseReason(string TransactionType, string ReasonCode, int TenantID)
        {
            Dictionary<string, string> Responselist = new Dictionary<string, string>();
            Responselist.Add("Code", "DP");
            Responselist.Add("Reason", "");
            if (Convert.ToInt32(TransactionType) == 4 && (ReasonCode == "00" || ReasonCode == "0")) //NAEDO and succesfull
            {
                Responselist["Code"] = "AP";
                Responselist["Reason"] = "Transaction Successful";
            }
            else if (Convert.ToInt32(TransactionType) == 4 && ReasonCode == "99") //NAEDO and pending
            {
                Responselist["Code"] = "PD";
                Responselist["Reason"] = "Pending";
            }
            else
            {
                string reason = string.Empty;
                BankFile_HQ srb = new BankFile_HQ();
                try
                {
                    MySqlParameter[] param = { new MySqlParameter("TenantID", TenantID) };
                    DataTable dt = new DataTable();
                    // Reloads the shared cache only when it is empty. A cache filled by an earlier
                    // call, even for another tenant, is reused as it is.
                    if (!(_dtSABankResposeCode.Rows.Count > 0))
                    {
                        _dtSABankResposeCode = (ContractManagementDAL.DAL_GetResponseCode(param));
                    }
                    dt = _dtSABankResposeCode;
                    string result = string.Empty;
                    if (dt.Rows.Count > 0)
                    {
                        // Only the first row's first cell is read; it is deserialised into
                        // SABankFileResponse. Its recordtype dictionary becomes a list of Code and
                        // Reason pairs. Its reasoncode dictionary becomes a list keyed by record
                        // type, each holding its own Code and Reason pairs.
                        result = Convert.ToString(dt.Rows[0][0]);
                        var morDetails = JsonConvert.DeserializeObject<SABankFileResponse>(result);
                        var lstrecords = new List<recordtype>();
                        foreach (var item in morDetails.recordtype)
                        {
                            var result1 = new recordtype();
                            result1.Code = item.Key;
                            result1.Reason = item.Value;
                            lstrecords.Add(result1);
                        }
                        var lstreasonrecords = new List<reasoncode>();
                        foreach (var item in morDetails.reasoncode)
                        {
                            var raesoncode = new reasoncode();
                            raesoncode.RecordType = item.Key;
                            var reason_records = new List<recordtype>();
                            foreach (var item1 in item.Value)
                            {
                                var readds = new recordtype();
                                readds.Code = item1.Key;
                                readds.Reason = item1.Value;
                                reason_records.Add(readds);
                            }
                            raesoncode.Reason = reason_records;
                            lstreasonrecords.Add(raesoncode);
                        }
                        srb.reasoncode = lstreasonrecords;
                        srb.recordtype = lstrecords;
                    }

                    // The reason is looked up by record type and then by reason code. An unknown
                    // reason code or an unknown type leaves the reason empty.
                    var result123 = srb.reasoncode.AsEnumerable().Where(o => o.RecordType == TransactionType).Select(o => o.Reason);
                    if (result123.Count() > 0)
                    {
                        // Only the first entry for the record type is searched. The record type is
                        // matched on the TransactionType string exactly as passed, so "4" and "04"
                        // are different keys.
                        var found = result123.ToArray()[0].Find(o => o.Code == ReasonCode);
                        if (found != null)
                            reason = found.Reason;
                    }
                }
                catch (Exception e)
                {
                    throw (e);
                }
                // In this branch the code is DP whether or not a reason was found; only the reason
                // text varies.
                Responselist["Code"] = "DP";
                Responselist["Reason"] = reason;
            }
            return Responselist;
        }

        /// <summary>
        /// Adds BillID and ResponseReason to the caller's table, so a table that already has either
        /// column makes Columns.Add throw. The distinct projection then drops rows identical across
        /// all six columns before ids are split and cards encrypted.
        /// </summary>
        public static DataTable getfilterData(DataTable dt)
        {
            dt.Columns.Add("BillID");
            dt.Columns.Add("ResponseReason");
            DataView dv = new DataView(dt);
            DataTable dt1 = new DataTable();
            DataTable dt2 = new DataTable();
            dt1 = dv.ToTable(true, new string[] { "CustomerID", "ResponseCode", "ResponseReason", "CreditCardNo", "ExpirationDate", "BillID" });
            dt1.AcceptChanges();
            dt2 = GetEncryptedcardnumberandproperexpirydate(dt1);
            return dt2;
        }

        /// <summary>
        /// For each row with a non-empty CustomerID, splits on '_': "123_45" gives CustomerID 123
        /// and BillID 45. The expiry becomes a month-end date and the card is encrypted. An id
        /// without '_' makes spliceids[1] throw. Rows with an empty id keep their plain card
        /// number.
        /// </summary>
        private static DataTable GetEncryptedcardnumberandproperexpirydate(DataTable dt)
        {
            foreach (DataRow row in dt.Rows)
            {
                if (!string.IsNullOrEmpty(Convert.ToString(row["CustomerID"])))
                {
                    string[] spliceids = Convert.ToString(row["CustomerID"]).Split('_');
                    DateTime dt1 = returdate(Convert.ToString(row["ExpirationDate"]));
                    row["CustomerID"] = spliceids[0];
                    row["ExpirationDate"] = dt1;
                    row["CreditCardNo"] = Common.EncryptWithKeyNEW(Convert.ToString(row["CreditCardNo"]), "YOUR_CARD_KEY");
                    row["BillID"] = spliceids[1];
                }
            }
            dt.AcceptChanges();
            return dt;
        }
        /// <summary>
        /// Same as GetEncryptedcardnumberandproperexpirydate, but it splits on '-', the form
        /// written into the batch files, and clears ExpirationDate. Every row is processed, so any
        /// id without '-' throws on spliceids[1].
        /// </summary>
        private static DataTable GetEncryptedcardnumberandproperexpirydate_SURETRANSACT(DataTable dt)
        {
            foreach (DataRow row in dt.Rows)
            {
                string[] spliceids = Convert.ToString(row["CustomerID"]).Split('-');
                row["CustomerID"] = spliceids[0];
                row["ExpirationDate"] = null;
                row["CreditCardNo"] = Common.EncryptWithKeyNEW(Convert.ToString(row["CreditCardNo"]), "YOUR_CARD_KEY");
                row["BillID"] = spliceids[1];
            }
            dt.AcceptChanges();
            return dt;
        }
        /// <summary>
        /// Reads the first four characters as YYMM with the century fixed at 20. It returns the
        /// last day of that month by going to the first of the next month and stepping back one
        /// day: month 2 in a non-leap year gives day 28, month 12 gives day 31. A month outside 1
        /// to 12, or fewer than four characters, throws.
        /// </summary>
        private static DateTime returdate(string value)
        {
            string first4 = "20" + value.ToString().Substring(0, 2);
            int second4 = Convert.ToInt32(value.ToString().Substring(2, 2));
            DateTime month;
            DateTime firstday = new DateTime(Convert.ToInt32(first4), second4, 1);
            firstday = firstday.AddMonths(1);
            month = firstday.AddDays(-1);
            return month;
        }
        /// <summary>
        /// Stamps every row with the tenant, the token and the download user and dates.
        /// BillingCycle is the day of month of installmentDate (1 to 31). CardNo is encrypted and
        /// CustomerId has tabs removed and '-' turned back into '_'. The table is changed in place
        /// and returned.
        /// </summary>
        private static DataTable setDataforstoringdownloadingdata(DataTable dt, string Tokenset, DateTime installmentDate, int downloadedby, DateTime DownloadedDate, string Tenantid)
        {
            int Billingcycle = Convert.ToInt32(installmentDate.Day);
            foreach (DataRow row in dt.Rows)
            {
                row["CardNo"] = Common.EncryptWithKeyNEW(Convert.ToString(row["CardNo"]), "YOUR_CARD_KEY");
                row["TenantID"] = Tenantid;
                row["BillingCycle"] = Billingcycle;
                row["installmentDate"] = Common.ToDateTime(installmentDate);
                row["DownloadedDate"] = Common.ToDateTime(DownloadedDate);
                row["Downloadedby"] = downloadedby;
                row["Uniquetokenset"] = Tokenset;
                row["CustomerId"] = Convert.ToString(row["CustomerId"]).Replace("\t", "").Replace('-', '_');
            }
            dt.AcceptChanges();
            return dt;
        }
        /// <summary>
        /// Merges all batch tables into one and keeps distinct rows over CustomerID, EffectiveDate,
        /// CardNo, CardExpiryDate, IsValid and Error, so each input table must have those columns.
        /// It then adds the storage columns and writes them through the DAL. It returns 0 without
        /// calling the DAL when there are no tables or no rows.
        /// </summary>
        public static int StoreDownloadedDataBLL(DataSet dts, string Tokenset, DateTime Billingcycle, int downloadedby, DateTime DownloadedDate, string Tenantid)
        {
            DataTable _dt = new DataTable();
            DataTable _dt1 = new DataTable();
            DataTable _dt2 = new DataTable();
            int i = 0;
            try
            {
                if (dts.Tables.Count > 0)
                {
                    foreach (DataTable item in dts.Tables)
                    {
                        // Merge adds columns missing from _dt, so batch tables with differing
                        // columns still combine; absent values stay empty.
                        _dt.Merge(item);
                        _dt.AcceptChanges();
                    }
                    DataView dv = new DataView(_dt);
                    _dt1 = dv.ToTable(true, new string[] { "CustomerID", "EffectiveDate", "CardNo", "CardExpiryDate", "IsValid", "Error" });
                    _dt1.Columns.Add("TenantID", typeof(int));
                    _dt1.Columns.Add("BillingCycle", typeof(int));
                    _dt1.Columns.Add("installmentDate", typeof(DateTime));
                    _dt1.Columns.Add("DownloadedDate", typeof(DateTime));
                    _dt1.Columns.Add("Downloadedby", typeof(int));
                    _dt1.Columns.Add("Uniquetokenset", typeof(string));
                    _dt1.Columns.Add("crdr_transactiontype", typeof(string));
                    _dt2 = setDataforstoringdownloadingdata(_dt1, Tokenset, Billingcycle, downloadedby, DownloadedDate, Tenantid);
                    if (_dt2.Rows.Count > 0)
                    {
                        i = (ContractManagementDAL.StoreDownloadedDataDAL(_dt2));
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return i;
        }
        /// <summary>
        /// Reads back the tables built by getSURETRANSACTpartitiontable into the storage layout,
        /// with all columns as strings. The batch's transaction type is EFT when the tracking code
        /// in Columns[4] is in the list and NAEDO otherwise, the same rule that chose 50 or 55.
        /// CardExpiryDate is left null, and the other filler cells are empty until
        /// setDataforstoringdownloadingdata sets them.
        /// </summary>
        public static int StoreDownloadedDataBLL_SURETRANSACT(DataSet dts, string Tokenset, DateTime Billingcycle, int downloadedby, DateTime DownloadedDate, string Tenantid)
        {
            DataTable _dt = new DataTable();
            _dt.Columns.Add("CustomerID");
            _dt.Columns.Add("EffectiveDate");
            _dt.Columns.Add("CardNo");
            _dt.Columns.Add("CardExpiryDate");
            _dt.Columns.Add("IsValid");
            _dt.Columns.Add("Error");
            _dt.Columns.Add("TenantID");
            _dt.Columns.Add("BillingCycle");
            _dt.Columns.Add("installmentDate");
            _dt.Columns.Add("DownloadedDate");
            _dt.Columns.Add("Downloadedby");
            _dt.Columns.Add("Uniquetokenset");
            _dt.Columns.Add("crdr_transactiontype");
            DataTable _dt1 = new DataTable();
            DataTable _dt2 = new DataTable();
            string trackingtype = ",SAMEDAY,ONEDAY,TWODAY,CREDIT,RTC,";
            int i = 0;
            try
            {
                if (dts.Tables.Count > 0)
                {
                    foreach (DataTable item in dts.Tables)
                    {
                        string TransactionType = trackingtype.Contains("," + Convert.ToString(item.Columns[4].ColumnName).ToUpper() + ",") ? "EFT" : "NAEDO";
                        foreach (DataRow row in item.Rows)
                        {
                            // Skips the trailer row, whose first cell is 99.
                            if (Convert.ToInt32(row[0]) == 99)
                                continue;
                            // Column 5 holds a tab plus yyMMdd; the tab is removed before exact
                            // parsing. The parsed date is stored back as text in the current
                            // culture's format.
                            DateTime dt1 = DateTime.ParseExact(Convert.ToString(row[5]).Replace("\t", ""), "yyMMdd", CultureInfo.InvariantCulture);
                            // Column 4 starts with a tab, so the cut id keeps it;
                            // setDataforstoringdownloadingdata removes tabs from CustomerId before
                            // storing.
                            string substr = Convert.ToString(row[4]).Substring(0, (Convert.ToString(row[4]).IndexOf(" ")));
                            object[] value = { Convert.ToString(substr), Convert.ToString(dt1), Convert.ToString(row[2]).Replace("\t", ""), null, "", "", "", "", "", "", "", "", Convert.ToString(TransactionType) };
                            _dt.Rows.Add(value);
                        }
                        _dt.AcceptChanges();
                    }
                    _dt2 = setDataforstoringdownloadingdata(_dt, Tokenset, Billingcycle, downloadedby, DownloadedDate, Tenantid);
                    if (_dt2.Rows.Count > 0)
                    {
                        i = (ContractManagementDAL.StoreDownloadedDataDAL(_dt2));
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return i;
        }
        /// <summary>
        /// Passes an upload table to the DAL for checking and returns its result sets unchanged.
        /// </summary>
        public static DataSet VerifyRecurringuploaddataBLL(DataTable dt)
        {
            DataSet _dsresult = new DataSet();
            DataTable _dtresult = new DataTable();
            DataTable _dt = new DataTable();
            try
            {
                _dsresult = ContractManagementDAL.VerifyRecurringuploaddataDAL(dt);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return _dsresult;
        }
        /// <summary>
        /// Logs an OTP send through the DAL. There is no catch, so exceptions surface directly.
        /// </summary>
        public static int LogRecurringotpbysendgridBLL(MySqlParameter[] param)
        {
            int j = 0;
            j = ContractManagementDAL.LogRecurringotpbysendgridDAL(param);
            return j;
        }
        /// <summary>
        /// Returns only the first table of the DAL's result. If the DAL returns no tables,
        /// Tables[0] throws.
        /// </summary>
        public static DataTable BLLGetBankFileDetails(int tenantid, int Companyid)
        {
            DataTable dt = new DataTable();
            try
            {
                MySqlParameter[] param = {
                                      new MySqlParameter("@CompanyID",Companyid ),
                                      new MySqlParameter("@TenantID", tenantid)
                                      };
                dt = ContractManagementDAL.DALGetBankFileDetails(param).Tables[0];
            }
            catch (Exception ex)
            {
                dt.Dispose();
                throw (ex);
            }
            return dt;
        }
        /// <summary>
        /// Builds a 10-character string from 36 letters and digits using a cryptographic random
        /// source. Bytes of 252 and above are drawn again, because 252 is 7 × 36: each accepted
        /// byte maps evenly to a character, and no character is favoured by the modulo.
        /// </summary>
        public static string generatezippassword()
        {
            string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            char[] result = new char[10];
            using (var rng = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[1];
                for (int n = 0; n < result.Length; n++)
                {
                    do
                    {
                        rng.GetBytes(buffer);
                    }
                    while (buffer[0] >= 252);
                    result[n] = chars[buffer[0] % chars.Length];
                }
            }
            return new string(result);
        }
        /// <summary>
        /// Looks up an uploaded token for one tenant and returns the DAL's result sets unchanged.
        /// </summary>
        public static DataSet BLLVerifyuploadTokenSet(string Token, int Tenantid)
        {
            DataSet ds = new DataSet();
            try
            {
                MySqlParameter[] param = {
                                      new MySqlParameter("@Token",Token ),
                                      new MySqlParameter("@Tenantid", Tenantid)
                                      };
                ds = ContractManagementDAL.DALVerifyuploadTokenSet(param);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return ds;
        }
        /// <summary>
        /// Marks each row of every batch table with IsValid (1 or 0) and Error. Each table must
        /// have at least one row, because its first row's EffectiveDate is read. Member details for
        /// the whole table come from one procedure call. A row whose member is not returned stays
        /// valid. The input DataSet is changed and returned.
        /// </summary>
        public static DataSet FunValidateRecurringData(DataSet ds)
        {
            int c = 0;
            string json = "";
            string[] spliceids;
            // Counts processed tables. The zero-balance check applies only when it is above 0, so
            // the first table is exempt.
            short k = 0;
            try
            {
                foreach (DataTable dt in ds.Tables)
                {
                    DateTime dtd = Convert.ToDateTime(dt.Rows[0]["EffectiveDate"]);
                    dt.Columns.Add("IsValid");
                    dt.Columns.Add("Error");

                    // Works on a distinct copy of CustomerID and CardNo, so encrypting the card
                    // here leaves the batch table's plain card numbers untouched.
                    using (DataTable _dtTest = dt.Copy().DefaultView.ToTable(true, new string[] { "CustomerID", "CardNo" }))
                    {
                        foreach (DataRow row in _dtTest.Rows)
                        {
                            row["cardno"] = Common.EncryptWithKeyNEW(Convert.ToString(row["cardno"]), "YOUR_CARD_KEY");
                        }
                        // The distinct ids with encrypted card numbers are sent as JSON so the
                        // procedure can return member details for every id at once.
                        json = JsonConvert.SerializeObject(_dtTest);
                        MySqlParameter[] param = { new MySqlParameter("@MemberID_BillNo", json), new MySqlParameter("@EffectiveDate", Common.ToDateTime(dtd)) };
                        // Runs outside ContractManagementDAL on the read connection and outside
                        // any transaction. Only the first result table is used.
                        using (DataTable dtmembers = SqlHelper.ExecuteDataset(DataProvider.GetConnection_Read(), "proc_GetMemberInfo_Recurring", param).Tables[0])
                        {
                            foreach (DataRow r in dt.Rows)
                            {
                                // Skips rows already marked invalid earlier in this table, for
                                // example by the duplicate marking below.
                                if (!string.IsNullOrEmpty(Convert.ToString(r["IsValid"])))
                                {
                                    if (Convert.ToInt16(r["IsValid"]) == 0)
                                    {
                                        continue;
                                    }
                                }
                                // The part before the first '_' is the member id used for the
                                // prefix check and the member lookup.
                                spliceids = Convert.ToString(r["CustomerID"]).Split(new[] { "_" }, StringSplitOptions.None);
                                r["IsValid"] = 1;
                                c = 0;
                                // Counts rows with the same CustomerID across all tables,
                                // including this row, so c above 1 means the id appears at least
                                // twice somewhere.
                                foreach (var item in ds.Tables)
                                {
                                    using (DataView dv = new DataView((DataTable)item))
                                    {
                                        dv.RowFilter = "CustomerID='" + Convert.ToString(r["CustomerID"]) + "'";
                                        c += dv.Count;
                                    }
                                }
                                // Marks every copy of the id in the tables processed so far, which
                                // lets later rows in this table be skipped by the check above.
                                if (c > 1)
                                {
                                    foreach (var item in ds.Tables)
                                    {
                                        // Tables not yet reached have no IsValid column; their copies are marked when reached.
                                        if (!((DataTable)item).Columns.Contains("IsValid"))
                                            continue;
                                        using (DataView dv = new DataView((DataTable)item))
                                        {
                                            dv.RowFilter = "CustomerID='" + Convert.ToString(r["CustomerID"]) + "'";
                                            foreach (DataRowView row in dv)
                                            {
                                                row["IsValid"] = 0;
                                                row["Error"] = "Duplicate customer id found.";
                                            }
                                        }
                                    }
                                }

                                if (c > 1)
                                {
                                    r["IsValid"] = 0;
                                    r["Error"] = "Duplicate customer id found.";
                                }
                                else
                                {
                                    using (DataView dview = new DataView(dt))
                                    {
                                        // Counts rows in this table whose id starts with the
                                        // member id and '_'. Two bills such as "123_45" and
                                        // "123_46" for one member in one batch mark both rows
                                        // invalid.
                                        dview.RowFilter = "CustomerID LIKE '" + spliceids[0] + "_%'";
                                        if (dview.Count > 1)
                                        {
                                            r["IsValid"] = 0;
                                            r["Error"] = "Duplicate customer record found.";
                                            continue;
                                        }
                                    }
                                    if (dtmembers.Rows.Count > 0)
                                    {
                                        var rowdata = dtmembers.Select("MemberID='" + Convert.ToString(spliceids[0]) + "'");
                                        if (rowdata.Length > 0)
                                        {
                                            // The checks are ordered and the first failure sets
                                            // the error, so a row reports only one reason: zero
                                            // balance with a positive amount (not in the first
                                            // table), then frozen status, advance or free month,
                                            // missing expiry, missing token, expired card, zero or
                                            // unequal valid amount, and finally a cancellation
                                            // request.
                                            if ((Convert.ToDecimal(rowdata[0]["balance"]) == 0) && (k > 0) && (Convert.ToDecimal(r["amount"]) > 0))
                                            {
                                                r["IsValid"] = 0;
                                                r["Error"] = "No balance amount.";
                                            }
                                            else if (Convert.ToString(rowdata[0]["Bill_Status_Freez"]).Trim().ToLower() != "" && Convert.ToString(rowdata[0]["Bill_Status_Freez"]).Trim().ToLower() != "cancelled")
                                            {
                                                r["IsValid"] = 0;
                                                r["Error"] = "contract is freezed.";
                                            }
                                            else if (Convert.ToInt16(rowdata[0]["isbillcancel_Advance"]) == 0)
                                            {
                                                r["IsValid"] = 0;
                                                r["Error"] = "Advance payment or free month for contract is given.";
                                            }
                                            else if (string.IsNullOrEmpty(Convert.ToString(rowdata[0]["CardExpiryDate"])))
                                            {
                                                r["IsValid"] = 0;
                                                r["Error"] = "Not a valid card.";
                                            }
                                            else if (Convert.ToInt32(rowdata[0]["MemberTokenID"]) == 0)
                                            {
                                                r["IsValid"] = 0;
                                                r["Error"] = "Not a valid card.";
                                            }
                                            else if (DateTime.Compare(Convert.ToDateTime(Convert.ToDateTime(rowdata[0]["CardExpiryDate"]).ToString("dd-MMM-yyyy")), Convert.ToDateTime(DateTime.Now.ToString("dd-MMM-yyyy"))) < 0)
                                            {
                                                r["IsValid"] = 0;
                                                r["Error"] = "Card is expired.";
                                            }
                                            else if (Convert.ToDecimal(rowdata[0]["ValidAmount"]) == 0 && Convert.ToDecimal(r["amount"]) > 0)
                                            {
                                                r["IsValid"] = 0;
                                                r["Error"] = "Not valid amount.";
                                            }
                                            else if (Convert.ToDecimal(rowdata[0]["ValidAmount"]) != Convert.ToDecimal(r["amount"]))
                                            {
                                                r["IsValid"] = 0;
                                                r["Error"] = "Not valid amount.";
                                            }
                                            else if (Convert.ToInt64(rowdata[0]["CancellationId"]) > 0)
                                            {
                                                r["IsValid"] = 0;
                                                r["Error"] = "Cancellation  Request";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    k++;
                }
                // Commits every IsValid and Error change so the returned tables hold them as
                // current values.
                ds.AcceptChanges();
                return ds;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }
        public static int UpdateCardmappingwithcontractBLL(MySqlTransaction tran, int Tenantid, int memberid, string membercontractid, int tokenid, int changedby, DateTime changeDate, string cardTokenno)
        {
            int i = 0;
            MySqlParameter[] param = {
                                         new MySqlParameter("@CenterID",Tenantid),
                                         new MySqlParameter("@MemberID", memberid),
                                         new MySqlParameter("@MemberContractID", (Convert.ToInt32(membercontractid)==0 ? null : membercontractid)),
                                         new MySqlParameter("@TokenID",tokenid ),
                                         new MySqlParameter("@ChangedBy",changedby),
                                         new MySqlParameter("@ChangedDate",changeDate),
                                         new MySqlParameter("@GUIDTokenno",cardTokenno)
                                     };
            return i = ContractManagementDAL.UpdateCardmappingwithcontractDAL(tran, param);
        }

        /// <summary>
        /// Encrypts the caller's non-empty CardNo values in place before storing, so after this
        /// call the table no longer holds plain card numbers.
        /// </summary>
        public static int storefinaldownloadeddata(DataTable dt, DateTime installmentDate, DateTime CreatedDate, int Createdby)
        {
            int i = 0;
            try
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (!string.IsNullOrEmpty(Convert.ToString(row["CardNo"])))
                    {
                        row["CardNo"] = Common.EncryptWithKeyNEW(Convert.ToString(row["CardNo"]), "YOUR_CARD_KEY");
                    }
                }
                dt.AcceptChanges();
                i = ContractManagementDAL.StorefinalDownloadDataDLL(dt, installmentDate, CreatedDate, Createdby);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return i;
        }
        /// <summary>
        /// Passes the response-file history table straight to the DAL and returns its result.
        /// </summary>
        public static int StoreSABankFileHistory(DataTable dt)
        {
            try
            {
                return (ContractManagementDAL.StoreSABankFileHistory(dt));
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }
        /// <summary>
        /// A null membercontractid sends DBNull. A status of true or false is sent as 1 or 0, and a
        /// null status sends DBNull.
        /// </summary>
        public static DataTable getMemberContractDetailsBLL(int memberid, int Tenantid, int? membercontractid, bool? status)
        {
            DataTable _dt = new DataTable();
            try
            {
                MySqlParameter[] param = {
                                             new MySqlParameter("@MemberID", memberid),new MySqlParameter("@TenantId",Tenantid),
                                             new MySqlParameter("@membercontractid", string.IsNullOrEmpty(Convert.ToString(membercontractid)) ? DBNull.Value: (object)membercontractid),
                                             new MySqlParameter("@status", status == null ? DBNull.Value : (object)Convert.ToInt16(Convert.ToBoolean(status)))
                                         };
                _dt = ContractManagementDAL.getMemberContractDetailsDAL(param);
            }
            catch (Exception ex)
            {
                _dt.Dispose();
                throw (ex);
            }
            return _dt;
        }
        /// <summary>
        /// Reads payment details for one member contract within a tenant.
        /// </summary>
        public static DataTable getMemberContractPaymentDetailsBLL(int memberid, int membercontractid, int Tenantid)
        {
            DataTable _dt = new DataTable();
            try
            {
                MySqlParameter[] param = {
                                             new MySqlParameter("@MemberID", memberid), new MySqlParameter("@membercontractid", membercontractid),new MySqlParameter("@TenantId",Tenantid)
                                         };
                _dt = ContractManagementDAL.getMemberContractPaymentDetailsDAL(param);
            }
            catch (Exception ex)
            {
                _dt.Dispose();
                throw (ex);
            }
            return _dt;
        }
        /// <summary>
        /// The cycle date goes through Common.ToDateTime before being sent. The DataSet is disposed
        /// if the call throws.
        /// </summary>
        public static DataSet GetFutureAdvanceFreeFreezebeforecancelBLL(int memberid, int membercontractid, DateTime CycleDate)
        {
            DataSet _dt = new DataSet();
            try
            {
                MySqlParameter[] param = {
                                             new MySqlParameter("@Memberid", memberid), new MySqlParameter("@Membercontractid", membercontractid) , new MySqlParameter("@Cycledate", Common.ToDateTime(CycleDate))
                                         };
                _dt = ContractManagementDAL.GetFutureAdvanceFreeFreezebeforecancelDAL(param);
            }
            catch (Exception ex)
            {
                _dt.Dispose();
                throw (ex);
            }
            return _dt;
        }
        /// <summary>
        /// Records a cancel request inside the caller's transaction.
        /// </summary>
        public int RequestforcancelcontractBLL(MySqlTransaction tran, MySqlParameter[] param)
        {
            int i = 0;
            try
            {
                ContractManagementDAL _dal = new ContractManagementDAL();
                i = _dal.RequestforcancelcontractDAL(tran, param);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return i;
        }
        /// <summary>
        /// Returns the DAL's view of whether a cancel request is allowed. The caller decides what
        /// the returned rows mean.
        /// </summary>
        public DataTable validatecancelrequestBLL(MySqlParameter[] param)
        {
            DataTable dt = new DataTable();
            try
            {
                ContractManagementDAL _dal = new ContractManagementDAL();
                dt = _dal.validatecancelrequestDAL(param);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return dt;
        }
        /// <summary>
        /// Returns member contract details as several result sets from one DAL call.
        /// </summary>
        public DataSet GetMembercontractDetailsBLL(MySqlParameter[] param)
        {
            DataSet _dt = new DataSet();
            try
            {
                ContractManagementDAL _dal = new ContractManagementDAL();
                _dt = _dal.GetMembercontractDetailsDAL(param);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return _dt;
        }
        /// <summary>
        /// Returns the activation period data the DAL computes for the given parameters.
        /// </summary>
        public DataSet getPeriodforActivationcontractBLL(MySqlParameter[] param)
        {
            DataSet _dt = new DataSet();
            try
            {
                ContractManagementDAL _dal = new ContractManagementDAL();
                _dt = _dal.getPeriodforActivationcontractDAL(param);
            }
            catch (Exception ex)
            {
                _dt.Dispose();
                throw (ex);
            }
            return _dt;
        }
        /// <summary>
        /// Returns the deposit amount rows from the DAL. The table is disposed if the call throws.
        /// </summary>
        public DataTable GetdepositamounttochargeBLL(MySqlParameter[] param)
        {
            DataTable _dt = new DataTable();
            try
            {
                ContractManagementDAL _dal = new ContractManagementDAL();
                _dt = _dal.GetdepositamounttochargeDAL(param);
            }
            catch (Exception ex)
            {
                _dt.Dispose();
                throw (ex);
            }
            return _dt;
        }
        /// <summary>
        /// Returns rows showing whether a cancel request was adjusted against a deposit.
        /// </summary>
        public DataTable ValidateCancelrequestisadjustedwithdepositBLL(MySqlParameter[] param)
        {
            DataTable _dt = new DataTable();
            try
            {
                ContractManagementDAL _dal = new ContractManagementDAL();
                _dt = _dal.ValidateCancelrequestisadjustedwithdepositDAL(param);
            }
            catch (Exception ex)
            {
                _dt.Dispose();
                throw (ex);
            }
            return _dt;
        }
        /// <summary>
        /// Runs the cancel step of a cancel request inside the caller's transaction.
        /// </summary>
        public int CancelContractCancelrequestBLL(MySqlTransaction tran, MySqlParameter[] param)
        {
            int i = 0;
            try
            {
                ContractManagementDAL _dal = new ContractManagementDAL();
                i = _dal.CancelContractCancelrequestDAL(tran, param);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return i;
        }
        /// <summary>
        /// Reactivates a contract inside the caller's transaction and returns the DAL's result.
        /// </summary>
        public int ReactivateContractBLL(MySqlTransaction tran, MySqlParameter[] param)
        {
            int i = 0;
            try
            {
                ContractManagementDAL _dal = new ContractManagementDAL();
                i = _dal.ReactivateContractDAL(tran, param);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return i;
        }
        /// <summary>
        /// A membercontractid of 0 is sent as null. It returns the Tenantid of the first row, or 0
        /// when the DAL finds none.
        /// </summary>
        public int GetContractTenantidBLL(int memberid, int membercontractid)
        {
            DataTable dt = new DataTable();
            int i = 0;
            try
            {
                ContractManagementDAL _dal = new ContractManagementDAL();
                MySqlParameter[] param = {
                                               new MySqlParameter("@Memberid", memberid),new MySqlParameter("@Membercontractid", (membercontractid == 0 ? (int?)null : membercontractid))
                                         };
                dt = _dal.GetContractTenantidDAL(param);
                if (dt.Rows.Count > 0)
                {
                    i = Convert.ToInt32(dt.Rows[0]["Tenantid"]);
                }
            }
            catch (Exception ex)
            {
                dt.Dispose();
                throw (ex);
            }
            return i;
        }
        /// <summary>
        /// Lists contracts with a cancel request and returns the DAL's result sets.
        /// </summary>
        public DataSet GetcancelrequestedcontractBLL(MySqlParameter[] param)
        {
            DataSet _dt = new DataSet();
            try
            {
                ContractManagementDAL _dal = new ContractManagementDAL();
                _dt = _dal.GetcancelrequestedcontractDAL(param);
            }
            catch (Exception ex)
            {
                _dt.Dispose();
                throw (ex);
            }
            return _dt;
        }
        /// <summary>
        /// Sends member, member contract, company, current date and the contract's current status
        /// from ENT. The DAL call happens without a try block, so exceptions surface directly.
        /// </summary>
        public int CancelledcontractBLL(MySqlTransaction tran, cancelcontract ENT)
        {
            int i = 0;
            ContractManagementDAL _dal = new ContractManagementDAL();
            MySqlParameter[] param = {
                                               new MySqlParameter("@Memberid", ENT.Memberid),new MySqlParameter("@membercontractid", ENT.MemberContractId),new MySqlParameter("@CompanyId", ENT.CompanyId),new MySqlParameter("@CurrentDate",ENT.CurrentDate),new MySqlParameter("@ContractCurrentstatus", ENT.ContractCurrentStatus)
                                         };
            if (tran != null)
            {
                i = _dal.CancelledcontractDAL(tran, param);
            }
            else
            {
                i = _dal.CancelledcontractDAL(tran, param);
            }

            return i;
        }
        /// <summary>
        /// Records an adjusted amount against one bill of a member contract inside the caller's
        /// transaction.
        /// </summary>
        public int UpdatecontractAdjustmentBLL(MySqlTransaction tran, int memberid, int membercontractid, int billid, decimal amount)
        {
            int i = 0;
            ContractManagementDAL _dal = new ContractManagementDAL();
            MySqlParameter[] param = {
                                               new MySqlParameter("@Memberid", memberid),new MySqlParameter("@Billid", billid),new MySqlParameter("@MemberContractid", membercontractid),new MySqlParameter("@amountAdjusted", amount)
                                         };
            i = _dal.UpdatecontractAdjustmentDAL(tran, param);
            return i;
        }
        /// <summary>
        /// Takes no parameters; the DAL decides which tenants' termination settings are returned.
        /// </summary>
        public DataTable GetTerminationsettinoftenantBLL()
        {
            DataTable _dt = new DataTable();
            try
            {
                ContractManagementDAL _dal = new ContractManagementDAL();
                _dt = _dal.GetTerminationsettinoftenantDLL();
            }
            catch (Exception ex)
            {
                _dt.Dispose();
                throw (ex);
            }
            return _dt;
        }
        public DataTable GetMemberForTerminationbll(int instanse, int tenantid)
        {
            DataTable nt = new DataTable();
            try
            {
                MySqlParameter[] param = {                                               
                                             new MySqlParameter("@NoOfMonth", instanse),
                                             new MySqlParameter("@Tenantid", tenantid)
                                         };
                ContractManagementDAL _dal = new ContractManagementDAL();
                nt = _dal.GetMemberForTerminationdll(param);
            }
            catch (Exception ex)
            {
                nt.Dispose();
                throw (ex);
            }
            return nt;
        }
        /// <summary>
        /// Same parameters as CancelledcontractBLL, without the contract's current status.
        /// </summary>
        public int TerminateContractBLL(MySqlTransaction tran, cancelcontract ENT)
        {
            int i = 0;
            ContractManagementDAL _dal = new ContractManagementDAL();
            MySqlParameter[] param = {
                                               new MySqlParameter("@Memberid", ENT.Memberid),new MySqlParameter("@membercontractid", ENT.MemberContractId),new MySqlParameter("@CompanyId", ENT.CompanyId),new MySqlParameter("@CurrentDate",ENT.CurrentDate)
                                         };
            i = _dal.TerminatecontractDAL(tran, param);
            return i;
        }
        /// <summary>
        /// Returns the cancel and reactivate data sets from the DAL.
        /// </summary>
        public DataSet GetCancelandreactivateBLL(MySqlParameter[] param)
        {
            DataSet nt = new DataSet();
            try
            {
                ContractManagementDAL _dal = new ContractManagementDAL();
                nt = _dal.GetCancelandreactivateDLL(param);
            }
            catch (Exception ex)
            {
                nt.Dispose();
                throw (ex);
            }
            return nt;
        }
        /// <summary>
        /// Runs the final processing step inside the caller's transaction and returns the DAL's
        /// result.
        /// </summary>
        public int UpdatefinalprocessBLL(MySqlTransaction tran, MySqlParameter[] param)
        {
            int i = 0;
            try
            {
                ContractManagementDAL _dal = new ContractManagementDAL();
                i = _dal.UpdatefinalprocessDAL(tran, param);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return i;
        }
    }
}
