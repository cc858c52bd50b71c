/*
 * Reads and updates member memberships, session owners and client reps through
 * MembershipDetailsDAL, and reshapes the DataTables and DataSets it returns into JSON, status
 * counts or AldeRix.CylaRio.v2 objects such as Product, Member, Contract and Session. Instance
 * methods read the public properties set by the caller and pass them to small parameter-builder
 * methods, so those properties must be filled before the matching call. Static methods take every
 * input as an argument, and several pass a caller-owned MySqlConnection or MySqlTransaction
 * straight to the data layer so the work joins the caller's unit of work. Get_CompanyProductsById
 * and Get_MembersMemberships also write the tenant time zone into the shared GenericVar.timezone.
 */
using NORROFEN;
using System;
using System.Collections.Generic;
using AldeRix.CylaRio.v2;
using Contract = AldeRix.CylaRio.v2.Contract;
using MySql.Data.MySqlClient;
using System.Data;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace PRITANIX
{
    /// <summary>
    /// Holds a caller-filled state bag for the instance methods; each property is read only by the
    /// parameter builders that name it, so unrelated properties can be left at their defaults.
    /// </summary>
    public class MembershipDetailsBLL
    {
        #region Properties
        /// <summary>
        /// Read by SessionOwnerUpdateParam and SessionOwnerGetParam; it is a separate property from
        /// the lowercase tenantid below, so setting one does not set the other.
        /// </summary>
        public int TenantId { get; set; }
        /// <summary>
        /// Read only by the client rep parameter builders (clientRepParam and
        /// SingleclientRepUpdateParam), not by the session owner ones.
        /// </summary>
        public int tenantid { get; set; }
        public string ClubId { get; set; }
        public int CompanyId { get; set; }
        public int BillingId { get; set; }
        public int BillOwner { get; set; }
        public int SessionOwner { get; set; }
        /// <summary>
        /// Only the date part reaches the database: SessionOwnerUpdateParam drops the time of day.
        /// </summary>
        public DateTimeOffset UpdatedDate { get; set; }
        public int CreatedBy { get; set; }
        public int MemberProductInfoId { get; set; }
        public int Memberid { get; set; }
        public int userid { get; set; }
        public int NewHostUserId { get; set; }
        public DateTime CreatedDate { get; set; }
        #endregion

        #region Membership Details
        /// <summary>
        /// Returns an indented JSON string of the DAL DataSet, plus an extra table of status counts
        /// when the first table has rows; only Tenantid and memberid are sent to the data layer.
        /// Returns an empty string when the DataSet has no tables at all.
        /// </summary>
        public string GetMembershipDetails(int Tenantid, int companyid, int userid, int memberid)
        {
            DataSet ds = new DataSet();
            string json = "";
            // Count table with one row per status bucket; string columns hold the label and the
            // row count.
            DataTable memberCount = new DataTable();
            memberCount.Columns.Add("prodstatus");
            memberCount.Columns.Add("Total");
            try
            {
                MySqlParameter[] pmt = new MySqlParameter[] {
                    new MySqlParameter("p_tenantid", Tenantid),
                    new MySqlParameter("p_Bill_MemberCommonID",memberid)
                };


                // The parameters are named p_tenantid and p_Bill_MemberCommonID, without the @
                // prefix that the other builders in this class use.
                ds = MembershipDetailsDAL.GetMembershipDetailsDAL(pmt);
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // The "all" count is every row, including rows whose prodstatus matches
                        // none of the filters below.
                        int allCount = ds.Tables[0].Rows.Count;

                        DataTable activeTable = new DataTable();
                        // Each bucket uses a fresh DataView over the same table, so one filter
                        // never narrows another.
                        DataView v = new DataView(ds.Tables[0]);
                        v.RowFilter = "prodstatus='Active'";
                        activeTable = v.ToTable();

                        DataTable suspendedTable = new DataTable();
                        v = new DataView(ds.Tables[0]);
                        // Suspended and Freezed rows together make up the "grey" bucket.
                        v.RowFilter = "prodstatus='Suspended' or prodstatus='Freezed'";
                        suspendedTable = v.ToTable();
                        

                        DataTable expiredtState = new DataTable();
                        v = new DataView(ds.Tables[0]);
                        // Four end states share the "red" bucket.
                        v.RowFilter = "prodstatus='Expired' or prodstatus='Transfered' or prodstatus='Upgraded' or prodstatus='Cancelled'";
                        expiredtState = v.ToTable();

                        DataTable inactiveState = new DataTable();
                        v = new DataView(ds.Tables[0]);
                        v.RowFilter = "prodstatus='In-Active'";
                        inactiveState = v.ToTable();


                        // Example: statuses Active, Active, Freezed, Expired, In-Active and
                        // Pending give all 6, grey 1, red 1, blue 1 and green 2; the Pending row
                        // appears only in "all".
                        memberCount.Rows.Add("all", allCount);
                        memberCount.Rows.Add("grey", suspendedTable.Rows.Count);
                        memberCount.Rows.Add("red", expiredtState.Rows.Count);                        
                        memberCount.Rows.Add("blue", inactiveState.Rows.Count);
                        memberCount.Rows.Add("green", activeTable.Rows.Count);                        
                        // Adding the count table to ds makes it part of the serialized JSON. When
                        // the first table is empty, no count table is added and the JSON holds
                        // only the DAL tables.
                        ds.Tables.Add(memberCount);

                    }
                    json = JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.Indented);                    
                }
            }
            catch (Exception ex)
            {
                // On failure the DataSet is disposed before the exception is rethrown, so no
                // partial JSON is returned.
                ds.Dispose();
                throw ex;
            }
            return json;
        }
        #endregion

        #region "Memeber & Session Owner"
        /// <summary>
        /// Builds a DataTable whose columns are the public properties of the first element's
        /// runtime type. A null list or an empty sequence gives a table with no columns and no
        /// rows.
        /// </summary>
        public static DataTable ConvertToDataTable<T>(IEnumerable<T> varlist)
        {
            DataTable dtReturn = new DataTable();
            // column names
            System.Reflection.PropertyInfo[] oProps = null;
            if (varlist == null) return dtReturn;

            foreach (T rec in varlist)
            {
                // Use reflection to get property names, to create table, Only first time, others will follow
                if (oProps == null)
                {
                    // The PropertyInfo set comes from the first element only and is reused for
                    // every later element, so every element must have those same properties.
                    oProps = ((Type)rec.GetType()).GetProperties();
                    foreach (System.Reflection.PropertyInfo pi in oProps)
                    {
                        Type colType = pi.PropertyType;
                        // A Nullable<T> property becomes a column of the underlying T, because a
                        // DataColumn cannot be typed as Nullable.
                        if ((colType.IsGenericType) && (colType.GetGenericTypeDefinition()
                        == typeof(Nullable<>)))
                        {
                            colType = colType.GetGenericArguments()[0];
                        }
                        dtReturn.Columns.Add(new DataColumn(pi.Name, colType));
                    }
                }
                DataRow dr = dtReturn.NewRow();
                foreach (System.Reflection.PropertyInfo pi in oProps)
                {
                    // A null property value is stored as DBNull.Value. The getter is called twice
                    // when the value is not null.
                    dr[pi.Name] = pi.GetValue(rec, null) == null ? DBNull.Value : pi.GetValue
                    (rec, null);
                }
                dtReturn.Rows.Add(dr);
            }
            return dtReturn;
        }
        /// <summary>
        /// Builds the update parameters from TenantId, MemberProductInfoId, SessionOwner,
        /// UpdatedDate and CreatedBy.
        /// </summary>
        public MySqlParameter[] SessionOwnerUpdateParam()
        {
            MySqlParameter[] pmt = new MySqlParameter[] {
                new MySqlParameter("@tenantid", TenantId),
                new MySqlParameter("@memberproductinfoid",MemberProductInfoId),
                new MySqlParameter("@sessionOwner",SessionOwner),
                new MySqlParameter("@UpdatedDate",UpdatedDate.Date.ToString("yyyy-MM-dd HH:mm:ss")),

                new MySqlParameter("@updatedBy",CreatedBy)
                };
            return pmt;
        }

        /// <summary>
        /// Filters the selectable owners by TenantId and ClubId.
        /// </summary>
        public MySqlParameter[] SessionOwnerGetParam()
        {
            MySqlParameter[] pmt = new MySqlParameter[] {
                new MySqlParameter("@tenantId",TenantId),
                new MySqlParameter("@club",ClubId)
                };
            return pmt;
        }
        /// <summary>
        /// Any exception is logged through FFErrorLog, and the empty table created first is
        /// returned, so a failure looks the same to the caller as an empty result.
        /// </summary>
        public DataTable SessionOwner_Update()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = MembershipDetailsDAL.SessionOwner_Update(SessionOwnerUpdateParam());
            }
            catch(Exception ex)
            {
                FFErrorLog.LogError(ex);
            }


            return dt;
        }
        /// <summary>
        /// Looks up the current session owner by MemberProductInfoId alone. It follows the same
        /// log-and-return-empty rule as SessionOwner_Update.
        /// </summary>
        public DataTable CurrentSessionOwnerDetails()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = MembershipDetailsDAL.SessionDetails(MemberProductInfoId);
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }


            return dt;
        }
        /// <summary>
        /// Unlike the other getters here, this has no try/catch, so data layer exceptions reach the
        /// caller. It returns the owner table filtered by TenantId and ClubId exactly as the DAL
        /// returned it.
        /// </summary>
        public DataTable fillBillOwnerDropdown()
        {
            DataTable dt = new DataTable();
            StringBuilder result = new StringBuilder("");            
            dt = MembershipDetailsDAL.SessionOwnerGetAll(SessionOwnerGetParam());
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    if (i == 0)
                    {
                        result.Append("<option  value='-1'>Select</option>");
                        result.Append("<option  value='"+dt.Rows[i]["user_userid"]+"'>"+dt.Rows[i]["usreName"]+ "</option>");
                    }
                    else
                    {
                        result.Append("<option  value='" + dt.Rows[i]["user_userid"] + "'>" + dt.Rows[i]["usreName"] + "</option>");
                    }
                }                
            }
            return dt;
        }
        /// <summary>
        /// Returns the session owner history for MemberProductInfoId. Errors are logged, and an
        /// empty table comes back instead.
        /// </summary>
        public DataTable SessionOwnerHistory()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = MembershipDetailsDAL.SessionHistory(MemberProductInfoId);
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }


            return dt;
        }
        /// <summary>
        /// The only input is Memberid; no tenant parameter is sent.
        /// </summary>
        public MySqlParameter[] clientRepHistoryParam()
        {
            MySqlParameter[] pmt = new MySqlParameter[] {
                new MySqlParameter("@MemberId",Memberid)
                };
            return pmt;
        }
        /// <summary>
        /// Client rep history for Memberid. Errors are logged, and an empty table is returned.
        /// </summary>
        public DataTable ClientRepHistoryGetAll()
        {
            DataTable dt = new DataTable();
            
            try
            {
                dt = MembershipDetailsDAL.ClientRep_History(clientRepHistoryParam());

            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);

            }
            return dt;
        }
        /// <summary>
        /// Uses the lowercase tenantid property, so callers must set that one, not TenantId.
        /// </summary>
        public MySqlParameter[] clientRepParam()
        {
            MySqlParameter[] pmt = new MySqlParameter[] {
                   new MySqlParameter("@tenantId",tenantid),
                   };
            return pmt;
        }

        /// <summary>
        /// Returns a DataSet, not a DataTable, with all client reps for tenantid. Errors are
        /// logged, and an empty DataSet is returned.
        /// </summary>
        public DataSet ClientRepGetAll()
        {
            DataSet dt = new DataSet();
            try
            {                
                dt = MembershipDetailsDAL.ClientRep_GetAll(clientRepParam());                
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);

            }
            return dt;
        }
        /// <summary>
        /// Moves a member's client rep: Memberid identifies the member, userid and NewHostUserId
        /// are passed as separate values, and tenantid is the lowercase property.
        /// </summary>
        public MySqlParameter[] SingleclientRepUpdateParam()
        {
            MySqlParameter[] pmt = new MySqlParameter[] {
                new MySqlParameter("@tenantId",tenantid),
                new MySqlParameter("@MemberId",Memberid),
                new MySqlParameter("@userid",userid),
                new MySqlParameter("@NewHostUserId",NewHostUserId),
                new MySqlParameter("@CreatedDate",Common.ToDateTime(CreatedDate))
                };
            return pmt;
        }
        /// <summary>
        /// Errors are logged, and an empty table is returned, so callers cannot tell a failed
        /// update from an update that returned no rows.
        /// </summary>
        public DataTable ClientRep_Update()
        {
            DataTable dt = new DataTable();           
            try
            {
                dt = MembershipDetailsDAL.ClientRep_Update(SingleclientRepUpdateParam());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return dt;
        }
        #endregion
        /// <summary>
        /// Static lookup by member id only. Errors are logged, and an empty table is returned.
        /// </summary>
        public static DataTable GetMembershipDetails(int memberid)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = NORROFEN.MembershipDetailsDAL.GetMembershipDetails(memberid);
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return dt;
        }
        /// <summary>
        /// Runs inside the caller's transaction. Any exception is swallowed and 0 is returned, so 0
        /// means either failure or whatever 0 means to the data layer; commit or rollback stays
        /// with the caller.
        /// </summary>
        public static int cancelallmemberproduct(int memberid,string comment, int userid, MySqlTransaction trans)
        {
            int val = 0;
            try
            {
                val = NORROFEN.MembershipDetailsDAL.cancelallmemberproduct(memberid, comment, userid, trans);
            }

            catch (Exception)
            {                
                val = 0;
            }

            return val;

        }
        /// <summary>
        /// Passes every value straight through on the caller's transaction. Unlike the cancel and
        /// revoke wrappers, it lets exceptions propagate.
        /// </summary>
        public static int savememberTerminatehistory(int memberid, int createdby, string createddate, string terminatereason, int updatedby, string updatedate, string revokeReason, MySqlTransaction trans)
        {
            return NORROFEN.MembershipDetailsDAL.savememberTerminatehistory(memberid, createdby, createddate, terminatereason, updatedby, updatedate, revokeReason, trans);
        }
        /// <summary>
        /// Same swallow-to-0 rule as cancelallmemberproduct. The mode string is passed through
        /// without any check.
        /// </summary>
        public static int memberterminateRevoke(int memberid,string mode, MySqlTransaction trans)
        {
            int val = 0;
            try
            {
                val = NORROFEN.MembershipDetailsDAL.memberterminateRevoke(memberid, mode,trans);
            }

            catch (Exception)
            {               
                val = 0;
            }
            return val;

        }
        /// <summary>
        /// Direct pass-through on the caller's transaction; exceptions propagate.
        /// </summary>
        public static int GetRevForTerminate(int memberid, MySqlTransaction trans)
        {
            return NORROFEN.MembershipDetailsDAL.GetRevForTerminate(memberid,  trans);
        }
        /// <summary>
        /// Both arguments are strings passed as given. Errors are logged, and an empty table is
        /// returned.
        /// </summary>
        public static DataTable GiftvoucherIssuedTo(string tenantid, string currentdate)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = NORROFEN.MembershipDetailsDAL.GiftvoucherIssuedTo(tenantid, currentdate);
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return dt;
        }
        /// <summary>
        /// A null or empty id string becomes DBNull, and any other text must parse as Int32, so
        /// "abc" raises a FormatException that is rethrown. Runs on the caller's open connection.
        /// </summary>
        public static DataTable getMembershipStatus(string billId, string tenantId, string memberID, MySqlConnection con)
        {
            DataTable dt = new DataTable();
            try
            {
                MySqlParameter[] param = new MySqlParameter[3];
                param[0] = new MySqlParameter("@tenantId", string.IsNullOrEmpty(tenantId) ? (object)DBNull.Value : Convert.ToInt32(tenantId));
                param[1] = new MySqlParameter("@billid", string.IsNullOrEmpty(billId) ? (object)DBNull.Value : Convert.ToInt32(billId));
                param[2] = new MySqlParameter("@memberid", string.IsNullOrEmpty(memberID) ? (object)DBNull.Value : Convert.ToInt32(memberID));
                dt = NORROFEN.MembershipDetailsDAL.getMembershipStatus(param, con);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }


        /// <summary>
        /// Returns true only when the first returned row's "Value" column reads exactly "1". For
        /// example, "1" gives true, while "0", DBNull (which reads as "") or "true" give false, as
        /// does an empty or null table.
        /// </summary>
        public static bool ISFreezingAdditionalPayment(string billId, string tenantId, MySqlConnection con)
        {
            bool IsAdditionalPayment = false;
            DataTable dt = new DataTable();
            try
            {
                MySqlParameter[] param = new MySqlParameter[2];
                param[0] = new MySqlParameter("@billid", string.IsNullOrEmpty(billId) ? (object)DBNull.Value : Convert.ToInt32(billId));
                param[1] = new MySqlParameter("@TenantId", string.IsNullOrEmpty(tenantId) ? (object)DBNull.Value : Convert.ToInt32(tenantId));
                dt = NORROFEN.MembershipDetailsDAL.CheckFreezingAdditionalPayment(param, con);
                if(dt != null && dt.Rows.Count > 0)
                {
                    // Only the first row is checked; any further rows are ignored.
                    if(Convert.ToString(dt.Rows[0]["Value"])=="1")
                    {
                        IsAdditionalPayment = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return IsAdditionalPayment;
        }

        /// <summary>
        /// Changedby arrives as a string and is converted to Int32 the same way as billId, with
        /// empty becoming DBNull. CurrentDate is sent unchanged as a DateTime. The row count or
        /// result from the DAL is returned, and exceptions propagate.
        /// </summary>
        public static int UpdateMembership_Status(string billId,string Changedby,DateTime CurrentDate,MySqlTransaction trans)
        {
            int no = 0;
            try
            {
                MySqlParameter[] param = new MySqlParameter[3];
                param[0] = new MySqlParameter("@BillID", string.IsNullOrEmpty(billId) ? (object)DBNull.Value : Convert.ToInt32(billId));
                param[1] = new MySqlParameter("@Changedby", string.IsNullOrEmpty(Changedby) ? (object)DBNull.Value : Convert.ToInt32(Changedby));
                param[2] = new MySqlParameter("@CurrentDate", CurrentDate);
                no = NORROFEN.MembershipDetailsDAL.UpdateMembership_Status(param, trans);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return no;
        }

        /// <summary>
        /// memberid is nullable and is handed to the parameter as it is. This method has no
        /// try/catch, so errors propagate.
        /// </summary>
        public static DataTable Get_Memberproductinfo_getsingle(int tenantid, int Mepi_id,int? memberid)
        {
            MySqlParameter[] param = { new MySqlParameter("par_Mepi_tenantId", tenantid), new MySqlParameter("par_Mepi_MemberProductInfoId", Mepi_id), new MySqlParameter("par_Mepi_MemberId", memberid) };
            return NORROFEN.MembershipDetailsDAL.Get_Memberproductinfo_single(param);
        }

        /// <summary>
        /// Builds one company Product from a three-table DataSet: table 0 holds product rows per
        /// tenant, table 1 holds the accessible tenant ids, and table 2 holds the timings. Returns
        /// null when table 0 has no rows.
        /// </summary>
        public Product Get_CompanyProductsById(long companyproductid)
        {
            Product c_product = new Product();
            DataSet ds;
            Sessiontype st;
            Freezecycle f_cycle;
            AldeRix.CylaRio.v2.Payment payment;
            List<int> list_center;
            try
            {
                ds = new DataSet();
                // Product id 0 is always sent, so the lookup is driven by companyproductid alone.
                ds = NORROFEN.MembershipDetailsDAL.Get_Membershipbyid(Get_ProductsByIdParam(companyproductid, 0));
                st = null;
                f_cycle = null;
                payment = null;
                list_center = null;

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Side effect: the shared GenericVar.timezone is overwritten with the time
                    // zone of the first row before the product is mapped.
                    GenericVar.timezone = Convert.ToString(ds.Tables[0].Rows[0]["tent_timezone"]);
                    st = new Sessiontype();
                    f_cycle = new Freezecycle();
                    payment = new AldeRix.CylaRio.v2.Payment();
                    list_center = new List<int>();

                    DataTable dt = new DataTable();

                    // A deferred query over table 1; it runs only at ToList below, and each row's
                    // tenantid must be a non-null int.
                    var agg =
                   from row in ds.Tables[1].AsEnumerable()
                   select row.Field<int>("tenantid");

                    // The row with prod_tenantid 0 supplies the product-wide fields. At least one
                    // such row must exist, or row_Products[0] throws and the exception is
                    // rethrown.
                    DataRow[] row_Products = ds.Tables[0].Select("prod_tenantid =  0");
                    c_product.companyproduct_id = companyproductid;
                    c_product.id = Convert.ToInt64(row_Products[0]["prod_productid"]);
                    c_product.name = Convert.ToString(row_Products[0]["prod_name"]);
                    c_product.memberprice = Convert.ToDouble(row_Products[0]["memberprice"]);
                    c_product.nonmemberprice = Convert.ToDouble(row_Products[0]["nonmemberprice"]);
                    c_product.description = Convert.ToString(row_Products[0]["prod_description"]);
                    c_product.validdays = Convert.ToInt32(row_Products[0]["prod_validdays"]);
                    c_product.membershiptype = Convert.ToInt32(row_Products[0]["prod_type"]);
                    // accessiblecenters comes from table 1, while centers below comes from every
                    // row of table 0, including the tenant 0 row.
                    c_product.accessiblecenters = agg.ToList();
                    c_product.reciprocitydays = Convert.ToInt32(row_Products[0]["prod_reciprocitydays"]);
                    c_product.transferable = Convert.ToString(row_Products[0]["prod_transferable"]);
                    c_product.unchargablenoshows = Convert.ToString(row_Products[0]["prod_unchargablenoshows"]);
                    c_product.canbepurchasedassinglemembership = Convert.ToString(row_Products[0]["prod_standalone"]);
                    c_product.isbasemembership = Convert.ToString(row_Products[0]["prod_canbepurchaseasnonmember"]);
                    c_product.showonwebsite = Convert.ToString(row_Products[0]["prod_showonwebsite"]);
                    c_product.daysuntillupgradeallowed = Convert.ToInt32(row_Products[0]["prod_upgradelockingdays"]);
                    c_product.group = Convert.ToInt32(row_Products[0]["Prod_Groupid"]);
                    c_product.freezeallowed = Convert.ToString(row_Products[0]["prod_FreezeAttempt"]);
                    c_product.freezetype = Convert.ToString(row_Products[0]["prod_FreezeType"]);
                    // Timings come from table 2, so the DataSet must have at least three tables.
                    c_product.timings = Get_TimingList(ds.Tables[2]);
                    c_product.centers = Get_CenterList(ds.Tables[0]);
                    st.name = Convert.ToString(row_Products[0]["prod_checkin_appt"]);
                    st.type = Convert.ToString(row_Products[0]["prod_session_days"]);
                    st.value = Convert.ToInt32(row_Products[0]["prod_sessions"]);
                    st.duration = Convert.ToInt32(row_Products[0]["prod_sessionduration"]);
                    c_product.sessiontype = st;
                    // The freeze cycle fields are read from the same product row, from columns
                    // named type, amounttype, amount and maxcycle.
                    f_cycle.type = Convert.ToString(row_Products[0]["type"]);
                    f_cycle.amounttype = Convert.ToString(row_Products[0]["amounttype"]);
                    f_cycle.amount = Convert.ToDouble(row_Products[0]["amount"]);
                    f_cycle.maxcycle = Convert.ToInt32(row_Products[0]["maxcycle"]);
                    c_product.freezecycle = f_cycle;
                    payment.type = Convert.ToString(row_Products[0]["prod_paymenttype"]);
                    payment.value = Convert.ToInt32(row_Products[0]["prod_noofinstallment"]);
                    c_product.paymenttype = payment;
                }
                else
                {
                    c_product = null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return c_product;
        }
        /// <summary>
        /// Maps each row to a Timing with start and end times copied as strings, in table order. An
        /// empty table gives an empty list.
        /// </summary>
        public List<Timing> Get_TimingList(DataTable dt)
        {
            List<Timing> timing = new List<Timing>();
            try
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Timing tt = new Timing();
                    tt.start = Convert.ToString(dt.Rows[i]["prut_starttime"]);
                    tt.end = Convert.ToString(dt.Rows[i]["prut_endtime"]);
                    timing.Add(tt);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return timing;
        }
        /// <summary>
        /// Each value is turned into a string and then parsed, so a DBNull cell becomes "" and
        /// raises a FormatException. All four columns must be non-null in every row.
        /// </summary>
        public List<Center> Get_CenterList(DataTable dt)
        {
            List<Center> centers = new List<Center>();
            try
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Center ctr = new Center();
                    ctr.id = Convert.ToInt32(dt.Rows[i]["prod_tenantid"].ToString());
                    ctr.membership_id = Convert.ToInt32(dt.Rows[i]["prod_productid"].ToString());
                    ctr.memberprice = Convert.ToDecimal(dt.Rows[i]["memberprice"].ToString());
                    ctr.nonmemberprice = Convert.ToDecimal(dt.Rows[i]["nonmemberprice"].ToString());
                    centers.Add(ctr);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return centers;
        }
        /// <summary>
        /// Builds the two id parameters for Get_Membershipbyid. The catch only rethrows.
        /// </summary>
        public MySqlParameter[] Get_ProductsByIdParam(long companyproductid, long productid)
        {
            try
            {
                MySqlParameter[] param = {
                    new MySqlParameter("@companyproductid", companyproductid),
                    new MySqlParameter("@productid", productid)
                };
                return param;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #region Members Memberships
        /// <summary>
        /// Fills a Member from a two-table DataSet: table 1 holds the member's name row and table 0
        /// holds the membership rows. Returns null when table 0 is empty, even if table 1 had the
        /// member.
        /// </summary>
        public Member Get_MembersMemberships(Member mem)
        {
            Member members = new Member();
            try
            {
                Membership mmship = new Membership();
                BillingBLL b_obj = new BillingBLL();
                DataSet ds = NORROFEN.MembershipDetailsDAL.Get_MembersMembership(Get_MembersMembershipsParam(mem));
                // Table 1 is optional; when it is missing, the returned Member keeps default name
                // fields and GenericVar.timezone is left as it was.
                if (ds != null && ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0)
                {
                    members.id = Convert.ToInt64(ds.Tables[1].Rows[0]["meco_Commonid"]);
                    members.firstname = Convert.ToString(ds.Tables[1].Rows[0]["meco_Firstname"]);
                    members.middlename = Convert.ToString(ds.Tables[1].Rows[0]["meco_MiddleName"]);
                    members.lastname = Convert.ToString(ds.Tables[1].Rows[0]["meco_Lastname"]);
                    GenericVar.timezone = Convert.ToString(ds.Tables[1].Rows[0]["tent_timezone"]);
                }

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    List<Product> n_products = new List<Product>();
                    List<Package> n_packages = new List<Package>();
                    List<Campaign> n_campaigns = new List<Campaign>();
                    List<Contract> n_contracts = new List<Contract>();

                    // The four filters split the rows into groups: no package, campaign or
                    // contract means a product; a package with no campaign or contract means a
                    // package; a campaign with no contract means a campaign, with or without a
                    // package; any contract means a contract. For example, a row with package 5,
                    // campaign 2 and contract 0 falls under campaigns.
                    DataRow[] d_products = ds.Tables[0].Select("pack_packageid = 0 and Camp_CampaignId = 0 and  mepi_contractid =  0");
                    // Member and tenant ids are taken from the first row of each group and used
                    // for the whole group.
                    if (d_products.Length > 0)
                        n_products = b_obj.Get_ProductList(d_products.CopyToDataTable(), Convert.ToInt64(d_products[0]["mepi_memberid"]), Convert.ToInt32(d_products[0]["mepi_tenantid"]));

                    DataRow[] d_packages = ds.Tables[0].Select("pack_packageid <> 0 and Camp_CampaignId = 0 and  mepi_contractid =  0");
                    if (d_packages.Length > 0)
                        n_packages = b_obj.Get_PackageList(d_packages.CopyToDataTable(), Convert.ToInt64(d_packages[0]["mepi_memberid"]), Convert.ToInt32(d_packages[0]["mepi_tenantid"]));

                    DataRow[] d_campaigns = ds.Tables[0].Select("Camp_CampaignId <> 0 and  mepi_contractid =  0");
                    if (d_campaigns.Length > 0)
                        n_campaigns = b_obj.Get_CampaignList(d_campaigns.CopyToDataTable(), Convert.ToInt64(d_campaigns[0]["mepi_memberid"]), Convert.ToInt32(d_campaigns[0]["mepi_tenantid"]));

                    DataRow[] d_contracts = ds.Tables[0].Select("mepi_contractid <>  0");
                    // Contract rows are grouped again per contract by Get_Contracts, which splits
                    // them the same way.
                    if (d_contracts.Length > 0)
                        n_contracts = Get_Contracts(d_contracts.CopyToDataTable(), Convert.ToInt64(d_contracts[0]["mepi_memberid"]), Convert.ToInt32(d_contracts[0]["mepi_tenantid"]));


                    // Groups with no rows keep empty lists, not null.
                    mmship.products = n_products;
                    mmship.packages = n_packages;
                    mmship.campaigns = n_campaigns;
                    mmship.contracts = n_contracts;
                    members.membership = mmship;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return members;
        }
        /// <summary>
        /// Filters come from the first product of mem.membership when membership is set; in that
        /// case products must contain at least one element. Without a membership, status is null,
        /// type is 0 and both dates are null.
        /// </summary>
        public MySqlParameter[] Get_MembersMembershipsParam(Member member)
        {
            try
            {
                DateTime? activation_date = null, exipry_date = null;
                // A non-null activation or expiry value on that product is converted with
                // Convert.ToDateTime before being sent.
                if (member.membership != null && member.membership.products[0].activation_date != null)
                {
                    activation_date = Convert.ToDateTime(member.membership.products[0].activation_date);
                }
                if (member.membership != null && member.membership.products[0].expiry_date != null)
                {
                    exipry_date = Convert.ToDateTime(member.membership.products[0].expiry_date);
                }
                MySqlParameter[] param = {
                     new MySqlParameter("@memberid", member.id),
                     new MySqlParameter("@mepi_Status", member.membership != null ? member.membership.products[0].status : null),
                     new MySqlParameter("@mepi_type", member.membership != null ? (object)member.membership.products[0].membershiptype : 0),
                     new MySqlParameter("@activationdate", activation_date),
                     new MySqlParameter("@expirydate", exipry_date),
                     new MySqlParameter("@page", member.page),
                     new MySqlParameter("@pagesize", member.pagesize),
                     new MySqlParameter("@sort", member.sort),
                     new MySqlParameter("@sortcolumn", member.sortcolumn)
                };
                return param;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        /// <summary>
        /// Groups contract rows into one Contract per distinct pair of mepi_contractid and
        /// contractname, then splits each contract's rows into products, packages and campaigns
        /// with the same rules as Get_MembersMemberships.
        /// </summary>
        public static List<Contract> Get_Contracts(DataTable dt, long? memberid = 0, int? tenantid = 0)
        {
            try
            {
                BillingBLL b_obj = new BillingBLL();
                List<Contract> n_contracts = new List<Contract>();
                // ToTable(true, ...) keeps distinct pairs, so one contract id seen with two
                // different names yields two Contract objects, and both receive all rows for that
                // id.
                DataTable innerrecords = dt.DefaultView.ToTable(true, new string[] { "mepi_contractid", "contractname" });
                for (int j = 0; j < innerrecords.Rows.Count; j++)
                {
                    Contract cc = new Contract();
                    cc.id = Convert.ToInt32(innerrecords.Rows[j]["mepi_contractid"]);
                    cc.name = Convert.ToString(innerrecords.Rows[j]["contractname"]);
                    List<Product> n_products = new List<Product>();
                    List<Package> n_packages = new List<Package>();
                    List<Campaign> n_campaigns = new List<Campaign>();

                    // The contract id is converted to Int32 before it is joined into the filter
                    // text, so only a number enters the Select expression.
                    DataRow[] c_products = dt.Select("pack_packageid = 0 and Camp_CampaignId = 0  and mepi_contractid =   " + Convert.ToInt32(innerrecords.Rows[j]["mepi_contractid"]));
                    if (c_products.Length > 0)
                        n_products = b_obj.Get_ProductList(c_products.CopyToDataTable(), memberid, tenantid);

                    DataRow[] c_packages = dt.Select("pack_packageid <> 0 and Camp_CampaignId = 0  and mepi_contractid =   " + Convert.ToInt32(innerrecords.Rows[j]["mepi_contractid"]));
                    if (c_packages.Length > 0)
                        n_packages = b_obj.Get_PackageList(c_packages.CopyToDataTable(), memberid, tenantid);

                    // A campaign row under a contract is counted here whatever its package id is,
                    // which matches the top-level campaign rule.
                    DataRow[] c_campaigns = dt.Select("Camp_CampaignId <> 0   and mepi_contractid =   " + Convert.ToInt32(innerrecords.Rows[j]["mepi_contractid"]));
                    if (c_campaigns.Length > 0)
                        n_campaigns = b_obj.Get_CampaignList(c_campaigns.CopyToDataTable(), memberid, tenantid);

                    cc.products = n_products;
                    cc.packages = n_packages;
                    cc.campaigns = n_campaigns;
                    n_contracts.Add(cc);
                }
                return n_contracts;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return null;
        }
        #region "Membership Session"
        /// <summary>
        /// Computes session counts from the first row: available = sessions - used, and unbooked =
        /// sessions - booked - used. For example, 10 sessions with 3 booked and 4 used give
        /// available 6 and unbooked 3. With no rows, a Session with default values is returned.
        /// </summary>
        public static Session Get_sessionDetails(long memberid, int tenantid,int memberproductId)
        {
            Session s = new Session();
            try
            {
                DataSet CountDS = new DataSet();
                CountDS = NORROFEN.MembershipDetailsDAL.Get_SessionDetails(Get_sessionDetailsParam(memberid, tenantid, memberproductId));
                if (CountDS != null && CountDS.Tables.Count > 0 && CountDS.Tables[0].Rows.Count > 0)
                {
                    int NoofAppt = Convert.ToInt32(CountDS.Tables[0].Rows[0]["Mepi_NoOfSession"]);
                    int Bookedappts = Convert.ToInt32(CountDS.Tables[0].Rows[0]["totalBooked"]);
                    int UsedCnt = Convert.ToInt32(CountDS.Tables[0].Rows[0]["totalUsed"]);
                    int AvailableSession = NoofAppt - UsedCnt;
                    // Nothing clamps these values, so 10 sessions with 7 booked and 5 used give
                    // unbooked -2.
                    int UnBookedAppts = NoofAppt - Bookedappts - UsedCnt;
                    s.available = AvailableSession;
                    s.booked = Bookedappts;
                    s.unbooked = UnBookedAppts;
                    s.used = UsedCnt;
                }
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return s;
        }

        /// <summary>
        /// Builds the member, tenant and member product parameters for Get_SessionDetails. The
        /// catch only rethrows.
        /// </summary>
        public static MySqlParameter[] Get_sessionDetailsParam(long memberid, int tenantid, int memberproductId)
        {
            try
            {
                MySqlParameter[] param = {
                    new MySqlParameter("@memberId", memberid),
                    new MySqlParameter("@tenantId", tenantid),
                    new MySqlParameter("@memberproductinfoId", memberproductId)
                };
                return param;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
