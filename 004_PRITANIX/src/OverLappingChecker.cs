/*
 * Moves the activation and expiry dates of a member's products so that products of the same
 * product type no longer share days, checks the moved dates against appointments, freezes and
 * product status, and hands accepted changes to update calls. Data comes from stored procedures.
 * GetOverLappingMemberShips sends the instance's public fields as parameters.
 * AdjustOverlappingMembership sends the product list as JSON to the bulk procedure.
 * SetActivationExpiryDate_Membership computes a preview for new memberships. The adjusting paths
 * pass their tables through NewActivExpiryDate_OverlappingProd_3 and then through the checks,
 * where the first failing check sets the message and stops. The update calls run in
 * NewActivExpiryDate_OverlappingProd, inside the tran field, and are stamped with createdby and
 * updateddate.
 */
using AldeRix.CylaRio;
using NORROFEN;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace PRITANIX
{
    public class OverLappingChecker
    {
        /// <summary>
        /// Shared transaction. If a caller assigns it before AdjustOverlappingMembership, the work
        /// runs inside it and is neither committed nor disposed here. If it is null, that method
        /// opens one, stores it here and commits or disposes it itself.
        /// </summary>
        public MySqlTransaction tran = null;
        /// <summary>
        /// Source of the JSON payload and id list for the bulk procedure. It is set only by the
        /// list constructor. Being private, it is not among the fields ValidateMemberFields
        /// inspects.
        /// </summary>
        private List<ClsCheckOverlappingProducts> OverlappingProducts = new List<ClsCheckOverlappingProducts>();
        /// <summary>
        /// These nullable fields become the six procedure parameters in GetOverLappingMemberShips.
        /// Because ValidateMemberFields checks every public field, all public fields of the
        /// instance must be non-null before that call, not only these.
        /// </summary>
        public int? Memberproductinfoid;
        public int? Memberid;
        public int? Tenantid;
        public int? Product_type;
        /// <summary>
        /// Written as text into Mepi_CreatedBy of each update record and parsed back to an int for
        /// revenue recognition. A null value becomes an empty string, which that parse cannot read.
        /// </summary>
        public int? createdby;
        public DateTime? Activation_From;
        public DateTime? ActivatioTo;
        /// <summary>
        /// Set to today's date at midnight by the list constructor and written through ToString(),
        /// so the stored text follows the current culture's date format.
        /// </summary>
        public DateTime? updateddate;
        /// <summary>
        /// SetActivationExpiryDate_Membership has a parameter of the same name, which hides this
        /// field inside that method.
        /// </summary>
        public string MemberProductInfoId_Exclude;
        public ClsCheckOverlappingProducts[] EntCheckOverlappingProducts;

        #region "Constants"

        /// <summary>
        /// Procedure names. The Centrailized flag of GetOverLappingMemberShips picks between the
        /// first two. The bulk one takes the JSON product list and a comma-separated id list.
        /// </summary>
        private const string PROC_CENTRAILZED = "PROC_CHECKDUPLICATEFORPRODUCT_Centralization";
        private const string PROC_NON_CENTRAILZED = "PROC_CHECKDUPLICATEFORPRODUCT";
        private const string PROC_NON_CENTRAILZED_BULK = "PROC_CHECKDUPLICATEFORPRODUCT_BULK";

        #endregion
        /// <summary>
        /// Prepares an instance for AdjustOverlappingMembership. It leaves tran null, so that
        /// method opens its own transaction unless the caller assigns one first.
        /// </summary>
        public OverLappingChecker(List<ClsCheckOverlappingProducts> CheckOverlappingProducts, string MembProdInfoId_Exclude, int userid)
        {
            OverlappingProducts = CheckOverlappingProducts;
            MemberProductInfoId_Exclude = MembProdInfoId_Exclude;
            createdby = userid;
            updateddate = DateTime.Today;
        }

        /// <summary>
        /// Leaves every nullable field null and OverlappingProducts as an empty list. For
        /// GetOverLappingMemberShips the caller must then set every public field, or validation
        /// throws.
        /// </summary>
        public OverLappingChecker()
        {

        }

        /// <summary>
        /// Returns the first result set of the chosen procedure. The connection is disposed when
        /// the using block ends, but the returned DataTable is a disconnected copy and stays
        /// usable.
        /// </summary>
        public DataTable GetOverLappingMemberShips(bool Centrailized = false)
        {
            // Throws before any database work, naming every null public field.
            ValidateMemberFields();
            MySqlParameter[] parameters = {
                new MySqlParameter("@MemberProductinfoid",Memberproductinfoid),
                new MySqlParameter("@Memberid",Memberid),
                new MySqlParameter("@activationfrom",Activation_From),
                new MySqlParameter("@activationto",ActivatioTo),
                new MySqlParameter("@mepi_prodtype",Product_type),
                new MySqlParameter("@tenantid",Tenantid),
             };
            using (MySqlConnection sqlConnection = NORROFEN.DataProvider.GetConnection())
            {
                // Indexing Tables[0] throws if the procedure returns no result set.
                return SqlHelper.ExecuteDataset(sqlConnection, Centrailized ? PROC_CENTRAILZED : PROC_NON_CENTRAILZED, parameters).Tables[0];
            }


        }

        /// <summary>
        /// Runs the bulk overlap procedure. With isadjust false it only returns the procedure's
        /// first table as a preview and sets result to true. With isadjust true it returns an empty
        /// table, and result carries the outcome of the move, checks and writes, with msg naming a
        /// failed check. Exceptions are swallowed and reported only as result false.
        /// </summary>
        public DataTable AdjustOverlappingMembership(bool isadjust, ref bool result, ref string msg)
        {
            DataSet dsOutput = new DataSet();
            DataTable dt = new DataTable();
            // Starts true so that an exception thrown before a transaction is opened here never
            // disposes a transaction this method does not own.
            bool transactionexist = true;
            try
            {
                string jsonstring = JsonConvert.SerializeObject(OverlappingProducts);
                // Duplicate ids are dropped before joining. For example, products with ids 5, 5
                // and 7 give "5,7".
                string memberproductinfoids = string.Join(",", OverlappingProducts.Select(mepi => mepi.MemberProductinfoid).Distinct().ToArray());

                #region :Initialize Transaction
                if (tran == null)
                {
                    transactionexist = false;
                    tran = NORROFEN.DataProvider.GetTransaction();
                }
                #endregion
                // Arguments are passed by position: the JSON list first, then the id list. The
                // adjust path expects five tables back: overlapping products, products being
                // edited, all member products, appointments and freezes.
                dsOutput = SqlHelper.ExecuteDataset(tran, PROC_NON_CENTRAILZED_BULK, jsonstring, memberproductinfoids);
                #region if Isadjust then proceed to BLL ,if not then return to Screen for making changes
                if (isadjust)
                {
                    // This checks only that some table exists. A result with fewer than five
                    // tables makes the indexing below throw, and the catch turns that into result
                    // false.
                    if (dsOutput.Tables.Count > 0)
                    {
                        // Table order is remapped here. Table 2 becomes MembAllProd, table 1
                        // ProdToBeEdited, table 0 OverlappingProd, and tables 3 and 4 the
                        // appointments and freezes.
                        result = NewActivExpiryDate_OverlappingProd(tran, dsOutput.Tables[2], dsOutput.Tables[1], dsOutput.Tables[0], dsOutput.Tables[3], dsOutput.Tables[4], ref msg);
                    }
                }
                else
                {
                    if (dsOutput.Tables.Count > 0)
                    {
                        dt = dsOutput.Tables[0];
                        result = true;
                    }
                }
                // A transaction opened here is committed on success and then disposed.
                if (!transactionexist)
                {
                    // When a check fails, result is false and the writes made in this transaction
                    // are never committed.
                    if (result)
                    {
                        tran.Commit();
                    }
                    tran.Dispose();
                }

                #endregion

            }
            catch (Exception)
            {
                // A caller-owned transaction is left open for the caller to roll back or commit.
                // msg keeps whatever value it had.
                if (!transactionexist)
                {
                    tran.Dispose();
                }
                result = false;
            }

            return dt;
        }

        /// <summary>
        /// Computes a preview of dates for new memberships. Table 0 of the result always holds the
        /// chained activation and expiry dates of the new products. Table 1 is added only when
        /// every check passes, so a one-table result means msg names the failed check. Nothing here
        /// calls an update routine.
        /// </summary>
        public DataSet SetActivationExpiryDate_Membership(DataTable dtNewMembership, int MemberId, string MemberProductInfoId_Exclude, ref string msg)
        {
            string jsonMemProdInfo = JsonConvert.SerializeObject(dtNewMembership);
            DataSet dsOutput = new DataSet();
            DataSet ds = new DataSet();

            DataTable dtMembershipAllProd = new DataTable();
            DataTable dtExpirydate = new DataTable();
            DataTable dtAppointmentdata = new DataTable();
            DataTable dtFreezedata = new DataTable();

            using (MySqlConnection sqlConnection = new MySqlConnection(NORROFEN.DataProvider.GetConnectionString()))
            {
                // Expected to return five tables: all member products, the new membership rows as
                // the procedure sees them, candidates to move, appointments and freezes.
                ds = SqlHelper.ExecuteDataset(sqlConnection, "Proc_Membership_GetAll", jsonMemProdInfo, MemberId, MemberProductInfoId_Exclude);
            }

            // The needed tables are taken into locals before the dataset is disposed. If no table
            // comes back, dtNewMembership keeps the passed-in table and the other locals stay
            // empty.
            using (ds)
            {
                if (ds.Tables.Count > 0)
                {
                    dtMembershipAllProd = ds.Tables[0];
                    dtNewMembership = ds.Tables[1];
                    dtExpirydate = ds.Tables[2];
                    dtAppointmentdata = ds.Tables[3];
                    dtFreezedata = ds.Tables[4];
                }
            }
            // The callee's second parameter, named dtExpirydate, receives the all-products table
            // (table 0) here. Its rows are matched to the new rows by guid.
            var dtactivationdate_sorted = ProductActivationExpiry_Get(dtNewMembership, dtMembershipAllProd);

            dsOutput.Tables.Add(dtactivationdate_sorted);

            // The chained new products act as the fixed ranges. Table 2 supplies the candidates
            // that get moved after them.
            DataTable dt = NewActivExpiryDate_OverlappingProd_3(dtactivationdate_sorted, dtExpirydate);

            #region "checkappointementsandfreezes"

            // The checks run in this order, and the first failure sets msg and returns without the
            // moved-products table.
            if (!HasValidAppointment(dt, dtAppointmentdata))
            {
                msg = "One of the overlapping product has appointment which does not lie between new activation and expiry date";
                return dsOutput;
            }
            if (!HasValidFreeze(dt, dtFreezedata))
            {
                msg = "One of the overlapping product has freeze which does not lie between new activation and expiry date";
                return dsOutput;
            }
            if (IsExpiredProdOverlap(dt, dtExpirydate))
            {
                msg = "One of the overlapping product is expired and it is getting future activation.";
                return dsOutput;
            }
            #endregion
            dsOutput.Tables.Add(dt);


            return dsOutput;
        }

        /// <summary>
        /// Gives each new product a date range. Rows with RowNumber 1 start on the mepi_expirydate
        /// of the dtExpirydate row with the same guid, not the day after it, and end validdays - 1
        /// days later. Later rows of the same type are chained one after another from the latest
        /// such end. Primary rows without a guid match are dropped by the inner join.
        /// </summary>
        public DataTable ProductActivationExpiry_Get(DataTable dtNewMembership, DataTable dtExpirydate)
        {
            DataTable dt2 = new DataTable();
            try
            {
                if (dtNewMembership.Rows.Count > 0)
                {
                    // CopyToDataTable throws when the sequence is empty, so a non-empty input
                    // needs at least one row with RowNumber 1. The next line guards the later rows
                    // against the same case.
                    DataTable dt_primaryproducts = dtNewMembership.AsEnumerable().Where(mepi => Convert.ToInt32(mepi["RowNumber"]) == 1).CopyToDataTable();
                    EnumerableRowCollection<DataRow> dtNU2 = dtNewMembership.AsEnumerable().Where(mepi => Convert.ToInt32(mepi["RowNumber"]) > 1);
                    DataTable dtsortedproducts = dtNU2.Count() > 0 ? dtNU2.CopyToDataTable() : new DataTable();

                    var dt_memexpirydate_joined = (from dtp in dt_primaryproducts.AsEnumerable()
                                                   join dte in dtExpirydate.AsEnumerable() on dtp.Field<string>("guid") equals dte.Field<string>("guid")
                                                   select new
                                                   {
                                                       mepi_productid = Convert.ToInt32(dtp["mepi_productid"]),
                                                       mepi_prodtype = Convert.ToInt32(dtp["mepi_prodtype"]),
                                                       validdays = Convert.ToInt32(dtp["validdays"]),
                                                       Mepi_ActivationDate = dte["mepi_expirydate"],
                                                       mepi_expirydate = Convert.ToDateTime(dte["mepi_expirydate"]).AddDays(Convert.ToInt32(dtp["validdays"]) - 1),
                                                       mepi_activationdate_new = dte["mepi_expirydate"],
                                                       mepi_expirydate_new = Convert.ToDateTime(dte["mepi_expirydate"]).AddDays(Convert.ToInt32(dtp["validdays"]) - 1),
                                                       id = Convert.ToInt32(dtp["id"]),
                                                       guid = Convert.ToString(dtp["guid"]),
                                                       memberproductinfoid = Convert.ToInt64(dtp["memberproductinfoid"])
                                                   });


                    // Per product type, the latest end date among the primary rows is where
                    // chaining of that type's later rows starts.
                    var dt_memexpirydate_joined_max = from element in dt_memexpirydate_joined
                                                      group element by element.mepi_prodtype into prod
                                                      select new
                                                      {
                                                          mepi_prodtype = prod.Key,
                                                          maxdate = prod.Max(t => t.mepi_expirydate)
                                                      };

                    if (dtsortedproducts.Rows.Count > 0)
                    {
                        foreach (var prod in dt_memexpirydate_joined_max)
                        {
                            DateTime NewActivationDate = Convert.ToDateTime(prod.maxdate).AddDays(+1);
                            // The rows being changed belong to the copy made above, so the
                            // caller's table is not changed. Rows are handled in table order
                            // within each type.
                            dtsortedproducts.AsEnumerable().ToList().ForEach(mepi =>
                            {
                                if (Convert.ToInt32(mepi["mepi_prodtype"]) == Convert.ToInt32(prod.mepi_prodtype))
                                {
                                    var NewExpirydate = NewActivationDate.AddDays(Convert.ToInt32(mepi["validdays"]) - 1);
                                    mepi["Mepi_ActivationDate"] = NewActivationDate;
                                    mepi["mepi_expirydate"] = NewExpirydate;
                                    // Each following row starts the day after the previous one
                                    // ends. If the latest primary end is day 39, rows of 30 and 10
                                    // days get days 40 to 69 and 70 to 79. Rows of a type with no
                                    // matched primary row keep their incoming dates.
                                    NewActivationDate = NewExpirydate.AddDays(+1);
                                }
                            });
                        }

                        var dt1 = dtsortedproducts.AsEnumerable().Select(mpi => new
                        {
                            mepi_productid = Convert.ToInt32(mpi["mepi_productid"]),
                            mepi_prodtype = Convert.ToInt32(mpi["mepi_prodtype"]),
                            validdays = Convert.ToInt32(mpi["validdays"]),
                            Mepi_ActivationDate = mpi["Mepi_ActivationDate"],
                            mepi_expirydate = Convert.ToDateTime(mpi["mepi_expirydate"]),
                            mepi_activationdate_new = mpi["Mepi_ActivationDate"],
                            mepi_expirydate_new = Convert.ToDateTime(mpi["mepi_expirydate"]),
                            id = Convert.ToInt32(mpi["id"]),
                            guid = Convert.ToString(mpi["guid"]),
                            memberproductinfoid = Convert.ToInt64(mpi["memberproductinfoid"])
                        });

                        // Both projections yield the same anonymous type, so Union can combine
                        // them. It uses value equality, so a later row identical in every property
                        // to a primary row appears once.
                        var dt2temp = dt_memexpirydate_joined.Union(dt1);
                        dt2 = ConvertToDataTable(dt2temp);
                    }
                    else
                    {
                        dt2 = ConvertToDataTable(dt_memexpirydate_joined);
                    }

                }
            }
            catch (Exception)
            {
                throw;
            }
            return dt2;
        }
        /// <summary>
        /// Builds one column per public property, named and typed after it, and fills one row per
        /// item. Columns and values come from the same property array, so they stay aligned
        /// whatever order reflection returns. DataColumn does not accept Nullable&lt;T&gt; property
        /// types.
        /// </summary>
        public DataTable ConvertToDataTable<TSource>(IEnumerable<TSource> source)
        {
            var props = typeof(TSource).GetProperties();
            var dt = new DataTable();
            dt.Columns.AddRange(props.Select(p => new DataColumn(p.Name, p.PropertyType)).ToArray());
            source.ToList().ForEach(i => dt.Rows.Add(props.Select(p => p.GetValue(i, null)).ToArray()));


            return dt;
        }
        /// <summary>
        /// Moves rows of OverlappingProd in place, changing the caller's table, and returns copies
        /// of only the moved rows. Rows are handled in order, and each compares against the later
        /// of two dates: the latest expiry of that type in ProdToBeEdited and the latest expiry
        /// among rows already moved here.
        /// </summary>
        public DataTable NewActivExpiryDate_OverlappingProd_1(DataTable ProdToBeEdited, DataTable OverlappingProd)
        {
            var maxDate = from element in ProdToBeEdited.AsEnumerable()
                          group element by Convert.ToInt32(element["mepi_prodtype"]) into prod
                          select new
                          {
                              mepi_prodtype = prod.Key,
                              maxdate = Convert.ToDateTime(prod.Max(t => t["mepi_expirydate"]))
                          };
            List<DataRow> modifiedProds = new List<DataRow>();
            foreach (DataRow mp in OverlappingProd.Rows)
            {
                var prodtype = Convert.ToInt32(mp["mepi_prodtype"]);
                var ProdAgainstBeEdited = maxDate.Where(p => p.mepi_prodtype == prodtype);
                var modifiedProdAgainstBeEdited = modifiedProds.AsEnumerable().Where(t => Convert.ToInt32(t["mepi_prodtype"]) == prodtype);


                var retDate = default(DateTime);

                // A product type present in neither source is left alone.
                if (ProdAgainstBeEdited.Count() == 0 &&
                    (modifiedProdAgainstBeEdited == null || modifiedProdAgainstBeEdited.Count() == 0))
                    continue;

                if (ProdAgainstBeEdited.Count() == 0)
                {
                    retDate = modifiedProdAgainstBeEdited.Max(t => Convert.ToDateTime(t["mepi_expirydate"]));
                }
                else if (modifiedProdAgainstBeEdited == null || modifiedProdAgainstBeEdited.Count() == 0)
                {
                    retDate = ProdAgainstBeEdited.First().maxdate;
                }
                else
                {
                    var r1 = ProdAgainstBeEdited.First().maxdate;
                    var r2 = modifiedProdAgainstBeEdited.Max(t => Convert.ToDateTime(t["mepi_expirydate"]));

                    retDate = r1 > r2 ? r1 : r2;
                }

                // A row moves only if its type exists in ProdToBeEdited and the reference date
                // falls inside its inclusive range. For example, a reference of day 20 and a row
                // of day 15 to 44 with 30 validdays becomes day 21 to 50. A next row of day 45 to
                // 54 with 10 validdays is then checked against day 50 and becomes day 51 to 60.
                if (ProdAgainstBeEdited.Count() > 0)
                {
                    DateTime mepi_activationdate = Convert.ToDateTime(mp["mepi_activationdate"]);
                    DateTime mepi_expirydate = Convert.ToDateTime(mp["mepi_expirydate"]);
                    if (retDate >= mepi_activationdate && retDate <= mepi_expirydate)
                    {
                        mp["mepi_activationdate"] = retDate.AddDays(1);
                        mp["mepi_expirydate"] = Convert.ToDateTime(mp["mepi_activationdate"]).AddDays(Convert.ToInt32(mp["validdays"]) - 1);
                        modifiedProds.Add(mp);
                    }
                }
            }

            var ModifiedOverlappedProds = modifiedProds.Count() == 0 ? new DataTable() : modifiedProds.CopyToDataTable();
            // Columns created with only a name are string-typed, so these copies of the new dates
            // are held as text. When nothing moved, the result has only these two columns.
            ModifiedOverlappedProds.Columns.Add(new DataColumn("mepi_activationdate_new"));
            ModifiedOverlappedProds.Columns.Add(new DataColumn("mepi_expirydate_new"));
            foreach (DataRow mp in ModifiedOverlappedProds.Rows)
            {
                mp["mepi_activationdate_new"] = mp["mepi_activationdate"];
                mp["mepi_expirydate_new"] = mp["mepi_expirydate"];
            }

            return ModifiedOverlappedProds;

        }

        /// <summary>
        /// Moves the member's products that collide with the edited ones, runs the appointment,
        /// freeze, expired and active checks in that order and, if all pass, sends the new dates to
        /// the update and revenue routines inside tran. Returns true when nothing needed moving,
        /// false with msg set on a failed check, and lets exceptions propagate to the caller.
        /// </summary>
        public bool NewActivExpiryDate_OverlappingProd(MySqlTransaction tran, DataTable MembAllProd, DataTable ProdToBeEdited, DataTable OverlappingProd, DataTable appointmentdata, DataTable freezedata, ref string msg)
        {
            bool isSuccess = false;
            DataTable dtNewActAndExpiry = new DataTable();

            try
            {
                // The member's full product list is passed as the candidate ranges to move after
                // the edited products.
                dtNewActAndExpiry = NewActivExpiryDate_OverlappingProd_3(ProdToBeEdited, MembAllProd);


                if (dtNewActAndExpiry.Rows.Count > 0)
                {
                    if (!HasValidAppointment(dtNewActAndExpiry, appointmentdata))
                    {
                        msg = "One of the overlapping product has appointment which does not lie between new activation and expiry date";
                        return isSuccess;
                    }
                    if (!HasValidFreeze(dtNewActAndExpiry, freezedata))
                    {
                        msg = "One of the overlapping product has freeze which does not lie between new activation and expiry date";
                        return isSuccess;
                    }

                    if (IsExpiredProdOverlap(dtNewActAndExpiry, MembAllProd))
                    {
                        msg = "One of the overlapping product is expired and it is getting future activation.";
                        return isSuccess;
                    }

                    if (IsActiveProdOverlap(dtNewActAndExpiry, MembAllProd))
                    {
                        msg = "One of the active product is getting future activation.";
                        return isSuccess;
                    }

                    #region "Update Kine,RevenueIndividual,RevenueRecognitionMembership and Splitted Payments"
                    // Round-trips through JSON so each moved row's columns map onto properties of
                    // the update class by name.
                    ClsMembershipActivationExpiryUpdate[] EntMembActExpiry = JsonConvert.DeserializeObject<ClsMembershipActivationExpiryUpdate[]>(JsonConvert.SerializeObject(dtNewActAndExpiry));
                    EntMembActExpiry.ToList().ForEach(mepi =>
                    {
                        mepi.Mepi_CreatedBy = createdby.ToString();
                        mepi.Mepi_CreatedDate = updateddate.ToString();
                    });
                    var jsonMemProdInfo = JsonConvert.SerializeObject(EntMembActExpiry);
                    if (jsonMemProdInfo.Length > 0)
                    {
                        #region "Update Kine"
                        MemberCommonBLL.Overlappingproduct_update(tran, jsonMemProdInfo);
                        #endregion


                        #region " Update Revenue Individual and Corporate",
                        string MemberProductInfoIds = string.Join(
                        ",",
                        EntMembActExpiry.Select(mepi => mepi.MemberProductinfoid).ToArray());
                        #region "RevenueRecognitionMembership"
                        // Every record carries the same createdby text, so the first one is
                        // representative. It exists because at least one row moved.
                        RevenueRecognition.Insert_MemberShipRecognition_DaysBasedProduct_Bulk("", MemberProductInfoIds, tran, Convert.ToInt32(EntMembActExpiry[0].Mepi_CreatedBy));
                        #endregion

                        #endregion
                    }
                    #endregion

                    isSuccess = true;
                }
                else
                {
                    isSuccess = true;
                }
            }
            catch (Exception ex)
            {
                isSuccess = false;
                throw ex;
            }
            return isSuccess;
        }

        /// <summary>
        /// Returns true when, for some product in AllProduct, the moved row with the same id and
        /// mepi_status 5 has a new expiry of today or later. The inner loop breaks after one pass,
        /// so only the first matching row of each product is examined. Empty tables give false.
        /// </summary>
        public bool IsExpiredProdOverlap(DataTable NewActExpDate, DataTable AllProduct)
        {
            bool retval = false;
            if (NewActExpDate.Rows.Count > 0 && AllProduct.Rows.Count > 0)
            {
                foreach (DataRow mpi in AllProduct.Rows)
                {
                    DataView dv = new DataView(NewActExpDate);
                    dv.RowFilter = "mepi_memberproductinfoid = " + mpi["mepi_memberproductinfoid"].ToString() + " and mepi_status = 5";

                    if (dv.ToTable().Rows.Count > 0)
                    {
                        for (int i = 0; i < dv.ToTable().Rows.Count; i++)
                        {
                            if (Convert.ToDateTime(dv.ToTable().Rows[i]["mepi_expirydate"]) >= DateTime.Today) retval = true;
                            break;
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Same pattern as the status 5 check, but for mepi_status 1. It flags a moved product
        /// whose new activation date is strictly after today.
        /// </summary>
        public bool IsActiveProdOverlap(DataTable NewActExpDate, DataTable AllProduct)
        {
            bool retval = false;
            if (NewActExpDate.Rows.Count > 0 && AllProduct.Rows.Count > 0)
            {
                foreach (DataRow mpi in AllProduct.Rows)
                {
                    DataView dv = new DataView(NewActExpDate);
                    dv.RowFilter = "mepi_memberproductinfoid = " + mpi["mepi_memberproductinfoid"].ToString() + " and mepi_status = 1";

                    if (dv.ToTable().Rows.Count > 0)
                    {
                        for (int i = 0; i < dv.ToTable().Rows.Count; i++)
                        {
                            if (Convert.ToDateTime(dv.ToTable().Rows[i]["mepi_activationdate"]) > DateTime.Today) retval = true;
                            break;
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Every appointment row must find a moved row with the same product id whose new range
        /// contains the appointment's start date, bounds included. An appointment of a product that
        /// was not moved finds no row and fails. The loop stops at the first failure. Either table
        /// being empty returns true.
        /// </summary>
        public bool HasValidAppointment(DataTable NewActExpDate, DataTable AppointmentData)
        {
            bool retVal = true;
            if (AppointmentData.Rows.Count > 0 && NewActExpDate.Rows.Count > 0)
            {
                foreach (DataRow appointment in AppointmentData.Rows)
                {
                    DataView dv = new DataView(NewActExpDate);
                    dv.RowFilter = "mepi_memberproductinfoid = " + appointment["memberproductinfoid"].ToString()
                                   + " and mepi_ActivationDate <= '" + appointment["startdate"] + "' and mepi_expirydate >= '" + appointment["startdate"] + "'";

                    if (dv.ToTable().Rows.Count < 1)
                    {
                        retVal = false;
                        break;
                    }
                }
            }
            return retVal;
        }

        public bool HasValidFreeze(DataTable NewActExpDate, DataTable FreezeData)
        {
            bool retVal = true;
            if (FreezeData.Rows.Count > 0 && NewActExpDate.Rows.Count > 0)
            {
                foreach (DataRow freeze in FreezeData.Rows)
                {
                    DataView dv = new DataView(NewActExpDate);
                    // Both the freeze start and end must lie within the same moved row's new
                    // range, so a freeze that begins inside the range but ends after it fails.
                    dv.RowFilter = "mepi_memberproductinfoid = " + freeze["prfr_memberproductinfoid"].ToString()
                                   + " and mepi_ActivationDate <= '" + freeze["prfr_freezfromdate"] + "' and mepi_expirydate >= '" + freeze["prfr_freezfromdate"] + "' " +
                                   "and mepi_ActivationDate <= '" + freeze["prfr_freeztodate"] + "' and mepi_expirydate >= '" + freeze["prfr_freeztodate"] + "'";

                    if (dv.ToTable().Rows.Count < 1)
                    {
                        retVal = false;
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// checks whether any field of the OverLappingChecker is initialized or not
        /// </summary>
        private void ValidateMemberFields()
        {
            // GetFields() without binding flags returns only public fields, so private fields and
            // the private constants are never checked. Names are joined with a leading comma: null
            // tran and createdby give ",tran,createdby Is not initialized".
            var uninitialisedfields = GetType()
                .GetFields()
                .Where(Propinfo => Propinfo.GetValue(this) == null)
                .Aggregate("", (seed, propinfo) => seed + "," + propinfo.Name);
            if (!string.IsNullOrEmpty(uninitialisedfields))
            {
                throw new Exception(uninitialisedfields + " Is not initialized");
            }
        }

        //we can have multiple mpi of same productstype, so max product expiry date across prod_type must be selected
        public DataTable NewActivExpiryDate_OverlappingProd_3(DataTable ProdToBeEdited, DataTable OverlappingProd)
        {
            // The working table takes the schema of OverlappingProd. The added Modified column is
            // string-typed, so flags are stored as "True" or "False" text.
            DataTable ModifiedOverlappedProds = OverlappingProd.Clone();
            ModifiedOverlappedProds.Clear();
            ModifiedOverlappedProds.Columns.Add("Modified");

            foreach (DataRow mp in ProdToBeEdited.Rows)
            {
                // Values fill columns by position. OverlappingProd must therefore have at least
                // seven columns before Modified, with product type third, activation fourth,
                // expiry fifth and validdays seventh. Otherwise Add throws or the values land in
                // the wrong columns. These fixed ranges are marked false, so they are never
                // returned.
                ModifiedOverlappedProds.Rows.Add(0,
                                  0,
                                  ToInt(mp["mepi_prodtype"]),
                                  ToDate(mp["mepi_activationdate"]),
                                  ToDate(mp["mepi_expirydate"]),
                                  0,
                                  ToInt(mp["validdays"]),
                                  false
                                 );
            }

            // Candidates are handled in table order, and each is compared with every same-type row
            // already in the working table. That includes fixed ranges and earlier candidates,
            // whether moved or not, so one move can push later candidates along.
            foreach (DataRow ProdToCheck in OverlappingProd.Rows)
            {
                var modifiedOverlappedProds = ModifiedOverlappedProds.AsEnumerable().
                    Where(p => Convert.ToInt32(p["mepi_prodtype"]) == Convert.ToInt32(ProdToCheck["mepi_prodtype"]));

                // Together these tests mean the two inclusive day ranges share at least one day.
                // For example, day 1 to 10 and day 10 to 20 overlap on day 10.
                bool overlaps = modifiedOverlappedProds.Any(p =>
                {
                    DateTime new_mepi_activationdate = ToDate(ProdToCheck["mepi_activationdate"]);
                    DateTime new_mepi_expirydate = ToDate(ProdToCheck["mepi_expirydate"]);
                    DateTime mepi_activationdate = ToDate(p["mepi_activationdate"]);
                    DateTime mepi_expirydate = ToDate(p["mepi_expirydate"]);
                    if (mepi_activationdate == new_mepi_activationdate && mepi_expirydate == new_mepi_expirydate) return true;
                    if (mepi_activationdate == new_mepi_activationdate) return true;
                    if (mepi_expirydate == new_mepi_expirydate) return true;
                    if (mepi_activationdate == new_mepi_expirydate) return true;
                    if (mepi_expirydate == new_mepi_activationdate) return true;
                    if (mepi_activationdate > new_mepi_activationdate && mepi_activationdate < new_mepi_expirydate) { return true; }
                    if (mepi_expirydate > new_mepi_activationdate && mepi_expirydate < new_mepi_expirydate) { return true; }
                    if (new_mepi_activationdate >= mepi_activationdate && new_mepi_expirydate <= mepi_expirydate) { return true; }
                    if (new_mepi_activationdate >= mepi_activationdate && new_mepi_activationdate <= mepi_expirydate) { return true; }
                    if (new_mepi_expirydate >= mepi_activationdate && new_mepi_expirydate <= mepi_expirydate) { return true; }
                    return false;
                });

                if (overlaps)
                {
                    // The latest expiry of this type in the working table, with moved and unmoved
                    // candidates included. An edited product of day 1 to 30 moves a 30-day
                    // candidate at day 20 to day 31 to 60, and a later 10-day candidate at day 50
                    // then moves to day 61 to 70. Max cannot be empty here because an overlapping
                    // row exists.
                    var maxTitle = ModifiedOverlappedProds.AsEnumerable()
                        .Where(p => Convert.ToInt32(p["mepi_prodtype"]) == Convert.ToInt32(ProdToCheck["mepi_prodtype"]))
                        .Max(p => ToDate(p["mepi_expirydate"]));

                    // This changes the row inside the caller's OverlappingProd table as well as
                    // the copy added below.
                    ProdToCheck["mepi_activationdate"] = maxTitle.AddDays(1);
                    // The new expiry is validdays - 1 after the new start, inclusive counting, as
                    // in ProductActivationExpiry_Get; a 30-day product moved to start on the 11th
                    // ends on the 40th day counted from the 1st.
                    ProdToCheck["mepi_expirydate"] = ToDate(ProdToCheck["mepi_activationdate"]).AddDays(Convert.ToInt32(ProdToCheck["validdays"]) - 1);
                    ModifiedOverlappedProds.Rows.Add(ProdToCheck.ItemArray.Concat(new object[] { true }).ToArray());
                }
                else
                {
                    ModifiedOverlappedProds.Rows.Add(ProdToCheck.ItemArray.Concat(new object[] { false }).ToArray());
                }
            }

            // Null and DBNull count as false. Otherwise the stored "True" or "False" text is
            // parsed.
            Func<object, bool> ToBoolean = obj => obj != DBNull.Value && obj != null && Convert.ToBoolean(obj) == true;

            var FilteredProds = ModifiedOverlappedProds.AsEnumerable().Where(sortedprod => (ToBoolean(sortedprod["Modified"])));
            // Returns the moved candidates in OverlappingProd's schema without the Modified
            // column. When none moved it returns a table with no columns, so callers should check
            // Rows.Count.
            if (FilteredProds.Count() > 0)
            {
                var tmpRetData = FilteredProds.CopyToDataTable();
                tmpRetData.Columns.Remove("Modified");
                return tmpRetData;
            }
            else
                return new DataTable();
        }

        /// <summary>
        /// Drops the time of day, so every comparison and computed date works in whole days. A
        /// DBNull cell throws, and null gives DateTime.MinValue.
        /// </summary>
        public static DateTime ToDate(object obj)
        {
            return Convert.ToDateTime(obj).Date;
        }
        /// <summary>
        /// Used for product type and validdays cells. A DBNull cell throws.
        /// </summary>
        public static int ToInt(object obj)
        {
            return Convert.ToInt32(obj);
        }
    }
}
