/*
 * Keeps per-user and per-access-template permission data in Redis as JSON and rebuilds it as
 * DataTables for main menus, sub-menus and template rights. SetMenus and ResetAccessTemplateById
 * run stored procedures, map the result sets onto cache objects and write them under keys
 * "U_<userId>" and "T_<templateId>" through WriteData and DeleteKey, each of which opens and
 * disposes its own Redis client. GetMenus, GetSubMenus and GetUserAccessTemplateDT follow the
 * chain from the user key to the tenant link to the template key. The menu readers then match the
 * template's page list against static tables read from the JsonTable.menu file. Until SetMenus has
 * stored both keys for a user, the readers return empty results, and these three readers turn any
 * exception into an empty table or DataSet.
 */
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using Microsoft.ApplicationBlocks.Data;
using Newtonsoft.Json;
using ServiceStack.Redis;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.UI;

namespace QuavoLin
{
    /// <summary>
    /// Holds no state beyond the two connection settings, so a new instance per request reads the
    /// same cache. The instance methods talk to Redis, and the two static helpers read the
    /// JsonTable.menu file.
    /// </summary>
    public class RedisLibrary
    {
        /// <summary>
        /// Read from appSettings when the instance is constructed. Every Redis call in this class
        /// connects to this host.
        /// </summary>
        private string AWS_Redis_EndPoint = ConfigurationManager.AppSettings["AWS_Redis_EndPoint"];
        /// <summary>
        /// Convert.ToInt16 turns a missing setting (null) into 0 and throws on non-numeric text or
        /// values above 32767, so a bad port fails at construction rather than at the first Redis
        /// call.
        /// </summary>
        private short AWS_Redis_Port = Convert.ToInt16(ConfigurationManager.AppSettings["AWS_Redis_Port"]);

        #region "Functions Regarding JsonTable.menu"
        /// <summary>
        /// Looks up one named table in JsonTable.menu, a JSON object whose values are themselves
        /// JSON strings. Returns the raw string for the key, or "" when the file is empty. The file
        /// is read again on every call.
        /// </summary>
        public static string FunGetJsonTableData(string Key)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            // Resolves the file against the web application's physical root, so this needs a live
            // HttpContext. A missing file throws here, and this method does not catch it.
            string JsonString = System.IO.File.ReadAllText(System.IO.Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "JsonTable.menu"));
            if (!string.IsNullOrEmpty(JsonString))
            {
                // The file must hold a flat object of string to string. Nested objects or arrays
                // as values will not bind to Dictionary<string, string>.
                Dictionary<string, string> deserializedDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(JsonString);
                // The key is lower-cased and trimmed before lookup, so "Module " and "module" both
                // find the entry "module". A name with no entry throws KeyNotFoundException to the
                // caller.
                return deserializedDictionary[Convert.ToString(Key).ToLower().Trim()];
            }
            else
            {
                // An empty file yields "" rather than an exception. The converter below then gets
                // no table from it.
                return "";
            }
        }
        /// <summary>
        /// Turns one JsonTable.menu entry into a DataTable, using Newtonsoft's DataTable converter,
        /// which expects a JSON array of row objects.
        /// </summary>
        public static DataTable ConvertJsonTableToDataTable(string key)
        {
            try
            {
                // Any failure (missing file, unknown key, malformed JSON) is caught below. Callers
                // therefore cannot tell a missing table from an empty one.
                return (DataTable)JsonConvert.DeserializeObject(FunGetJsonTableData(key), typeof(DataTable));
            }
            catch (Exception ex)
            {
                // Returns an empty DataTable with no columns. Callers that filter it by column
                // name will then fail inside their own try blocks.
                return new DataTable();
            }
        }
        #endregion
        #region "Functions Regarding REDIS"
        /// <summary>
        /// Returns the stored string for the key. The menu readers treat a null or empty result as
        /// "not cached" and return an empty result.
        /// </summary>
        public string ReadData(string key)
        {

            // A fresh connection is opened and disposed per call. A single GetMenus call therefore
            // connects twice, once for the user key and once for the template key.
            using (var redisClient = new RedisClient(AWS_Redis_EndPoint, AWS_Redis_Port))
            {
                return redisClient.GetValue(key); // return the value for the key passed as a parameter
            }
        }

        /// <summary>
        /// Stores the string under the key, replacing any existing value. No expiry is set here, so
        /// entries persist until deleted or overwritten.
        /// </summary>
        public void WriteData(string key, string keyValue)
        {

            using (var redisClient = new RedisClient(AWS_Redis_EndPoint, AWS_Redis_Port))
            {
                redisClient.SetEntry(key, keyValue);  // setting the value for a corresponding key
            }
        }

        /// <summary>
        /// Removes the key and returns the client's result. The writers call this before WriteData
        /// and ignore the returned value.
        /// </summary>
        public bool DeleteKey(string Key)
        {

            using (var redisClient = new RedisClient(AWS_Redis_EndPoint, AWS_Redis_Port))
            {
                return redisClient.Remove(Key);
            }
        }
        #endregion
        #region "Main menus Methods"
        /// <summary>
        /// Builds the main-menu table for one user and tenant. It reads the user's cache, picks
        /// that tenant's template, collects the distinct module ids in the template's page list,
        /// and filters the static Module table by them. Only userID and tenantid affect the result.
        /// </summary>
        public DataTable GetMenus(int userID, string tenantid, string iscompany, string isTenant, string companyId)
        {
            try
            {
                // The static module catalogue is loaded before Redis is consulted. If this lookup
                // fails it comes back empty, and the row filter below then fails and is caught.
                DataTable Module = QuavoLin.RedisLibrary.ConvertJsonTableToDataTable("Module");
                // User entries are stored under "U_" plus the numeric id, so user 42 maps to
                // "U_42". SetMenus writes with the same format.
                string key = "U_" + Convert.ToString(userID);
                string _UsercacheData = Convert.ToString(this.ReadData(key));
                // A cache miss means SetMenus has not run for this user, so there is no menu to
                // show.
                if (string.IsNullOrEmpty(_UsercacheData))
                {
                    return new DataTable();
                }
                // The stored JSON was produced by SetMenus from a UsersCache object. Its utal list
                // holds one link per tenant the user can access.
                UsersCache _UsersCache = JsonConvert.DeserializeObject<UsersCache>(Convert.ToString(_UsercacheData));
                UserTenantAccessLinkCache _usertenantaccesslink = new UserTenantAccessLinkCache();
                // Scans every link rather than stopping at the first match. If two links name the
                // same tenant, the later one wins.
                for (int i = 0; i < _UsersCache.utal.Count; i++)
                {
                    UserTenantAccessLinkCache item = _UsersCache.utal[i];
                    // The tenant id string is parsed on each pass. Non-numeric text throws
                    // FormatException, which the outer catch turns into an empty table.
                    if (item != null && item.tentid == Convert.ToInt32(tenantid))
                    {
                        _usertenantaccesslink = item;
                    }
                }
                // With no matching tenant, the key is built from the tempid of the freshly
                // constructed link object. A lookup under that key will normally miss, which
                // yields an empty table.
                key = "T_" + Convert.ToString(_usertenantaccesslink.tempid);
                _UsercacheData = Convert.ToString(this.ReadData(key));
                // A missing template entry means the template was never cached, or was deleted by
                // ResetAccessTemplateById and not rewritten.
                if (string.IsNullOrEmpty(_UsercacheData))
                {
                    return new DataTable();
                }
                // The template object carries the flags and the pat list of page grants. Only pat
                // is used here.
                UserAccessTemplateCache _useraccesstemplate = JsonConvert.DeserializeObject<UserAccessTemplateCache>(Convert.ToString(_UsercacheData));
                List<string> Modlist = new List<string>();


                // Collects module ids as strings so they can be joined straight into the filter
                // text. Example: grants with modid 3, 5, 3 for template 7 give Modlist ["3","5"].
                for (int i = 0; i < _useraccesstemplate.pat.Count; i++)
                {
                    var dr = _useraccesstemplate.pat[i];
                    // Keeps only grants for the chosen template. SetMenus already builds pat per
                    // template, so this normally passes every entry.
                    if (dr != null && dr.tempid == Convert.ToInt32(_usertenantaccesslink.tempid))
                    {
                        // Contains keeps each module id once, so a module with many granted pages
                        // is listed once in the filter.
                        if (!Modlist.Contains(Convert.ToString(dr.modid)))
                        {
                            Modlist.Add(Convert.ToString(dr.modid));
                        }
                    }
                }
                // Joins the list into a comma-separated string, for example "3,5", placed inside
                // the IN clause below.
                var modilds = string.Join(",", Modlist.ToArray());
                DataView DV = new DataView(Module);
                // Selects catalogue rows whose modu_id appears in the list. With "3,5" the filter
                // becomes "modu_id IN (3,5)".
                DV.RowFilter = "modu_id IN (" + modilds + ")";
                // Menus are ordered by the catalogue's modu_orderby value, with modu_id breaking
                // ties between equal positions.
                DV.Sort = "modu_orderby ASC ,modu_id ASC ";
                // Copies the filtered, sorted view into a new table, so callers get a standalone
                // DataTable, not the view over Module.
                return DV.ToTable();
            }
            catch (Exception ex)
            {

                // Any exception in the chain, including parse errors and filter syntax errors,
                // comes back as an empty DataTable with no columns.
                return new DataTable();
            }


        }
        #endregion
        #region Set Main Menus
        /// <summary>
        /// Loads a user's access data from the database and writes it to Redis. The user goes under
        /// "U_&lt;userID&gt;" and each access template under "T_&lt;templateId&gt;". GetMenus,
        /// GetSubMenus and GetUserAccessTemplateDT depend on it having run. Only userID is used.
        /// </summary>
        public void SetMenus(int userID, string tenantid, string iscompany, string isTenant, string companyId)
        {
            try
            {
                // The stored procedure must return at least four result sets in a fixed order.
                // Fewer tables throw on the renaming below, and the empty catch leaves Redis
                // untouched.
                DataSet DS = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "GetUserMenusDetails_sp", new object[] { userID });
                // Tables are named by position, so the later lookups by name depend on the
                // procedure keeping this order: user, tenant links, templates, page grants.
                DS.Tables[0].TableName = "UsersCache";
                DS.Tables[1].TableName = "UserTenantAccessLinkCache";
                DS.Tables[2].TableName = "UserAccessTemplateCache";
                DS.Tables[3].TableName = "PageAccessTemplateCache";
                // Defaults used when a result set is empty. An empty user result still gets
                // serialized and written below.
                UsersCache _UsersCache = new UsersCache();
                List<UserTenantAccessLinkCache> _UserTenentList = new List<UserTenantAccessLinkCache>();
                UserAccessTemplateCache _useraccesstemplate = new UserAccessTemplateCache();
                List<PageAccessTemplateCache> _pageaccesstemplate = new List<PageAccessTemplateCache>();
                {
                    // Each link row maps the tenant id to the template the user has there.
                    // Field<int> throws on DBNull, which aborts the whole method through the
                    // catch.
                    if (DS.Tables["UserTenantAccessLinkCache"].Rows.Count > 0)
                    {
                        DataTable dt = DS.Tables["UserTenantAccessLinkCache"];
                        // Projects every link row at once into the list that becomes utal on the
                        // user entry.
                        _UserTenentList = dt.AsEnumerable().Select(o => new UserTenantAccessLinkCache
                        {
                            id = o.Field<int>("utal_id"),
                            tentid = o.Field<int>("utal_tenantId"),
                            tempid = o.Field<int>("utal_accesstemplateId")
                        }).ToList<UserTenantAccessLinkCache>();
                    }
                    // Only the first user row is read. Any further rows in that result set are
                    // ignored.
                    if (DS.Tables["UsersCache"].Rows.Count > 0)
                    {
                        DataTable dt = DS.Tables["UsersCache"];
                        // Names and logon are copied from the row, and the tenant links built
                        // above are attached. So the links must be mapped before this point.
                        _UsersCache = new UsersCache
                        {
                            ufm = Convert.ToString(dt.Rows[0]["user_FirstName"]),
                            ulm = Convert.ToString(dt.Rows[0]["user_lastName"]),
                            ul = Convert.ToString(dt.Rows[0]["user_logon"]),
                            utal = _UserTenentList
                        };
                    }
                    // Clears the user's entry, then writes the fresh JSON. Readers between the two
                    // calls see a miss and return empty results.
                    this.DeleteKey("U_" + Convert.ToString(userID));
                    this.WriteData("U_" + Convert.ToString(userID), JsonConvert.SerializeObject(_UsersCache));


                }

                // Templates are cached only when the page-grant set has rows. A user whose
                // templates grant no pages leaves any older "T_" entries as they were.
                if (DS.Tables["PageAccessTemplateCache"].Rows.Count > 0)
                {
                    DataTable dt2 = DS.Tables["PageAccessTemplateCache"];
                    // One cache entry is written per template row. A user linked to templates 7
                    // and 9 produces keys "T_7" and "T_9".
                    foreach (DataRow _dr in DS.Tables["UserAccessTemplateCache"].Rows)
                    {

                        // Each column is converted with Convert. A DBNull in a Boolean, Int32,
                        // Decimal or Byte column throws and stops the loop, so templates after the
                        // failing row are not written. Convert.ToByte also throws for values
                        // outside 0 to 255.
                        _useraccesstemplate = new UserAccessTemplateCache
                        {
                            tempid = Convert.ToInt32(_dr["accesstemplateId"]),
                            cid = Convert.ToInt32(_dr["companyId"]),
                            tname = Convert.ToString(_dr["templateName"]),
                            udis = Convert.ToDecimal(_dr["userDiscount"]),
                            cbr = Convert.ToBoolean(_dr["cancelbillsandreceipts"]),
                            ete = Convert.ToBoolean(_dr["exporttoexcel"]),
                            ulf = Convert.ToBoolean(_dr["unlimitedfreeze"]),
                            bdf = Convert.ToBoolean(_dr["backdatedfreeze"]),
                            cbo = Convert.ToBoolean(_dr["changebillowner"]),
                            cco = Convert.ToBoolean(_dr["changeCustomerOwner"]),
                            cso = Convert.ToBoolean(_dr["changeServiceOwner"]),
                            aam = Convert.ToBoolean(_dr["activationofActiveMembership"]),
                            sc = Convert.ToBoolean(_dr["smsCustomer"]),
                            cst = Convert.ToBoolean(_dr["createSmsTemplate"]),
                            ocap = Convert.ToBoolean(_dr["openCloseAccPeriod"]),
                            rdr = Convert.ToBoolean(_dr["recieveDailyReport"]),
                            scre = Convert.ToBoolean(_dr["smsconfirmationreprotbyemail"]),
                            cus = Convert.ToBoolean(_dr["createUpdateUser"]),
                            ml = Convert.ToString(_dr["moduleList"]),
                            pl = Convert.ToString(_dr["pagelist"]),
                            otid = Convert.ToInt32(_dr["oldTemplateid"]),
                            wo = Convert.ToBoolean(_dr["Writeoff"]),
                            ct = Convert.ToBoolean(_dr["ClearTemplate"]),
                            aso = Convert.ToBoolean(_dr["AddSessionOwner"]),
                            csns = Convert.ToBoolean(_dr["ChangeStatusOfNoShow"]),
                            bde = Convert.ToBoolean(_dr["BackDatedEntry"]),
                            ec = Convert.ToBoolean(_dr["EditCustomer"]),
                            rcdr = Convert.ToString(_dr["ReceiveCDR"]),
                            cta = Convert.ToBoolean(_dr["CantakeAppointment"]),
                            ccpd = Convert.ToBoolean(_dr["CanChangePaymentDetails"]),
                            rdps = Convert.ToBoolean(_dr["ReverseDepostionPaymentStatus"]),
                            cebda = Convert.ToBoolean(_dr["CreateEditBackDatedAppointments"]),
                            mmd = Convert.ToBoolean(_dr["modifyMembershipDates"]),
                            simtu = Convert.ToBoolean(_dr["showInManageTenantUser"]),
                            fc = Convert.ToBoolean(_dr["forceactivate"]),
                            cbcr = Convert.ToBoolean(_dr["CanBeClientRep"]),
                            cbso = Convert.ToBoolean(_dr["CanBeSessionOwner"]),
                            ulfd = Convert.ToInt32(_dr["UnlimitedFreezingDays"]),
                            udoc = Convert.ToBoolean(_dr["UserDis_OnCampaign"]),
                            cpc = Convert.ToBoolean(_dr["CanProcessCommission"]),
                            raea = Convert.ToBoolean(_dr["ReceiveAttendanceEmailAlert"]),
                            esa = Convert.ToBoolean(_dr["EditStaffAttendance"]),
                            ma = Convert.ToBoolean(_dr["MarkAttendance"]),
                            wen = Convert.ToBoolean(_dr["WebsiteEmailNotification"]),
                            crcte = Convert.ToBoolean(_dr["CanReceiveClearTemplateEmail"]),
                            cefn = Convert.ToBoolean(_dr["CanEditFirst_Middle_last_Name"]),
                            cugdt = Convert.ToBoolean(_dr["CanUserGiveDiscountonTransfer"]),
                            cbop = Convert.ToString(_dr["changebillownerOnPage"]),
                            cuembw = Convert.ToBoolean(_dr["canusereditmaxbook_and_wait"]),
                            cuucs = Convert.ToBoolean(_dr["canuserupdateclass_status"]),
                            cucc = Convert.ToBoolean(_dr["canusercancel_class"]),
                            cucec = Convert.ToBoolean(_dr["canusercreateedit_class"]),
                            upc = Convert.ToBoolean(_dr["UndoProcessCommission"]),
                            cuvqs = Convert.ToBoolean(_dr["CanUserViewQuickSearch"]),
                            ctp = Convert.ToBoolean(_dr["CanTransferProduct"]),
                            cmli = Convert.ToBoolean(_dr["CanModifyLoyaltyInfo"]),
                            ctuecpp = Convert.ToBoolean(_dr["Canthisusereditclientprofilepage"]),
                            ctupr = Convert.ToBoolean(_dr["Canthisuserprintreciept"]),
                            ctuer = Convert.ToBoolean(_dr["Canthisuseremailreciept"]),
                            cmc = Convert.ToBoolean(_dr["Canmodifycommission"]),
                            cterb = Convert.ToBoolean(_dr["canthiseditrefferdby"]),
                            cualtt = Convert.ToBoolean(_dr["can_user_add_language_to_tenant"]),
                            ctbc = Convert.ToBoolean(_dr["canthisbouncecheck"]),
                            ews = Convert.ToBoolean(_dr["export_withsensitive"]),
                            sd = Convert.ToString(_dr["sensitivedata"]),
                            cuuemn = Convert.ToBoolean(_dr["can_user_update_emailidandmobilenumber"]),
                            dmsu = Convert.ToBoolean(_dr["DisallowManualStatusUpdate"]),
                            rsae = Convert.ToBoolean(_dr["renew_sms_and_email"]),
                            cuceb = Convert.ToBoolean(_dr["can_user_create_ExternalbillingNo"]),
                            cueeb = Convert.ToBoolean(_dr["can_user_edit_ExternalbillingNo"]),
                            cucer = Convert.ToBoolean(_dr["can_user_create_externalreceiptno"]),
                            cueer = Convert.ToBoolean(_dr["can_user_edit_externalreceiptno"]),
                            cucrw0v = Convert.ToBoolean(_dr["Can_user_create_receipt_with_0_value"]),
                            eid = Convert.ToInt32(_dr["EventId"]),
                            cbbo = Convert.ToBoolean(_dr["CanBeBillOwner"]),
                            cuucc = Convert.ToBoolean(_dr["can_user_update_Credit_Card"]),
                            cudrf = Convert.ToBoolean(_dr["can_user_download_rcc_file"]),
                            cucb = Convert.ToBoolean(_dr["can_user_create_Bill"]),
                            cuurf = Convert.ToBoolean(_dr["can_user_upload_rcc_file"]),
                            cvfd = Convert.ToString(_dr["canviewfollowups_dashboard"]),
                            curb = Convert.ToBoolean(_dr["can_user_refund_bill"]),
                            cutap = Convert.ToBoolean(_dr["canusertakeadvancepayment"]),
                            cufm = Convert.ToBoolean(_dr["canuserfreemembership"]),
                            nifd = Convert.ToString(_dr["NoOfInstanceFreezingDays"]),
                            cc = Convert.ToBoolean(_dr["cancelcontract"]),
                            ac = Convert.ToBoolean(_dr["activatecontract"]),
                            cugadw = Convert.ToBoolean(_dr["can_user_give_advancepayment_fromdigitalwallet"]),
                            ccemv = Convert.ToBoolean(_dr["can_change_expiry_morethanvaliddays"]),
                            cccm = Convert.ToBoolean(_dr["cancelcontractincurrentmonth"]),
                            ccwb = Convert.ToBoolean(_dr["cancelcontractwithbalance"]),
                            cugba = Convert.ToBoolean(_dr["can_user_give_backdatedadvance"]),
                            nai = Convert.ToBoolean(_dr["no_of_advanceinstance"]),
                            cmp = Convert.ToBoolean(_dr["ChangeMemberPhoto"]),
                            cr = Convert.ToBoolean(_dr["cancelreceipts"]),
                            cuscd = Convert.ToBoolean(_dr["can_user_search_all_center_data"]),
                            cuvfao = Convert.ToByte(_dr["can_user_view_followupcomment_AllOrOwn"]),
                            pat = dt2.AsEnumerable().Where(o => o.Field<int>("paac_templateId") == Convert.ToInt32(_dr["accesstemplateId"])).Select(o => new PageAccessTemplateCache
                            {
                                id = o.Field<int>("paac_id"),
                                modid = o.Field<int>("paac_moduleID"),
                                tempid = o.Field<int>("paac_templateId"),
                                pageid = o.Field<int>("paac_modulePageid"),
                            }).ToList<PageAccessTemplateCache>()
                        };

                        // The template id is taken from the row again to build the key. This
                        // matches the tempid field just stored, so GetMenus can find it through
                        // the user's link.
                        this.DeleteKey("T_" + Convert.ToString(_dr["accesstemplateId"]));
                        this.WriteData("T_" + Convert.ToString(_dr["accesstemplateId"]), JsonConvert.SerializeObject(_useraccesstemplate));
                    }

                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Rebuilds the Redis entry for one access template from the database, using the same
        /// mapping as SetMenus, without touching any user entries. Users linked to the template see
        /// the new rights on their next read.
        /// </summary>
        public void ResetAccessTemplateById(int AccessTemlateID)
        {
            try
            {
                // This procedure must return the template rows first and the page grants second.
                // The two names below depend on that order.
                DataSet DS = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "GetAccessTemplateDetails_sp", new object[] { AccessTemlateID });
                DS.Tables[0].TableName = "UserAccessTemplateCache";
                DS.Tables[1].TableName = "PageAccessTemplateCache";

                // A default object that is only replaced inside the loop. It is never written
                // unless a row is mapped.
                UserAccessTemplateCache _useraccesstemplate = new UserAccessTemplateCache();
                // Nothing is deleted or written when the template has no page grants, so an
                // existing entry for it remains in Redis.
                if (DS.Tables["PageAccessTemplateCache"].Rows.Count > 0)
                {
                    DataTable dt2 = DS.Tables["PageAccessTemplateCache"];
                    foreach (DataRow _dr in DS.Tables["UserAccessTemplateCache"].Rows)
                    {
                        // The old entry is removed before the new object is built. A conversion
                        // failure in this row leaves the key absent until a later write succeeds.
                        this.DeleteKey("T_" + Convert.ToString(_dr["accesstemplateId"]));
                        // Same column-to-field mapping as SetMenus. A column renamed in one place
                        // must be renamed in both, or the two writers will cache different shapes.
                        _useraccesstemplate = new UserAccessTemplateCache
                        {
                            tempid = Convert.ToInt32(_dr["accesstemplateId"]),
                            cid = Convert.ToInt32(_dr["companyId"]),
                            tname = Convert.ToString(_dr["templateName"]),
                            udis = Convert.ToDecimal(_dr["userDiscount"]),
                            cbr = Convert.ToBoolean(_dr["cancelbillsandreceipts"]),
                            ete = Convert.ToBoolean(_dr["exporttoexcel"]),
                            ulf = Convert.ToBoolean(_dr["unlimitedfreeze"]),
                            bdf = Convert.ToBoolean(_dr["backdatedfreeze"]),
                            cbo = Convert.ToBoolean(_dr["changebillowner"]),
                            cco = Convert.ToBoolean(_dr["changeCustomerOwner"]),
                            cso = Convert.ToBoolean(_dr["changeServiceOwner"]),
                            aam = Convert.ToBoolean(_dr["activationofActiveMembership"]),
                            sc = Convert.ToBoolean(_dr["smsCustomer"]),
                            cst = Convert.ToBoolean(_dr["createSmsTemplate"]),
                            ocap = Convert.ToBoolean(_dr["openCloseAccPeriod"]),
                            rdr = Convert.ToBoolean(_dr["recieveDailyReport"]),
                            scre = Convert.ToBoolean(_dr["smsconfirmationreprotbyemail"]),
                            cus = Convert.ToBoolean(_dr["createUpdateUser"]),
                            ml = Convert.ToString(_dr["moduleList"]),
                            pl = Convert.ToString(_dr["pagelist"]),
                            otid = Convert.ToInt32(_dr["oldTemplateid"]),
                            wo = Convert.ToBoolean(_dr["Writeoff"]),
                            ct = Convert.ToBoolean(_dr["ClearTemplate"]),
                            aso = Convert.ToBoolean(_dr["AddSessionOwner"]),
                            csns = Convert.ToBoolean(_dr["ChangeStatusOfNoShow"]),
                            bde = Convert.ToBoolean(_dr["BackDatedEntry"]),
                            ec = Convert.ToBoolean(_dr["EditCustomer"]),
                            rcdr = Convert.ToString(_dr["ReceiveCDR"]),
                            cta = Convert.ToBoolean(_dr["CantakeAppointment"]),
                            ccpd = Convert.ToBoolean(_dr["CanChangePaymentDetails"]),
                            rdps = Convert.ToBoolean(_dr["ReverseDepostionPaymentStatus"]),
                            cebda = Convert.ToBoolean(_dr["CreateEditBackDatedAppointments"]),
                            mmd = Convert.ToBoolean(_dr["modifyMembershipDates"]),
                            simtu = Convert.ToBoolean(_dr["showInManageTenantUser"]),
                            fc = Convert.ToBoolean(_dr["forceactivate"]),
                            cbcr = Convert.ToBoolean(_dr["CanBeClientRep"]),
                            cbso = Convert.ToBoolean(_dr["CanBeSessionOwner"]),
                            ulfd = Convert.ToInt32(_dr["UnlimitedFreezingDays"]),
                            udoc = Convert.ToBoolean(_dr["UserDis_OnCampaign"]),
                            cpc = Convert.ToBoolean(_dr["CanProcessCommission"]),
                            raea = Convert.ToBoolean(_dr["ReceiveAttendanceEmailAlert"]),
                            esa = Convert.ToBoolean(_dr["EditStaffAttendance"]),
                            ma = Convert.ToBoolean(_dr["MarkAttendance"]),
                            wen = Convert.ToBoolean(_dr["WebsiteEmailNotification"]),
                            crcte = Convert.ToBoolean(_dr["CanReceiveClearTemplateEmail"]),
                            cefn = Convert.ToBoolean(_dr["CanEditFirst_Middle_last_Name"]),
                            cugdt = Convert.ToBoolean(_dr["CanUserGiveDiscountonTransfer"]),
                            cbop = Convert.ToString(_dr["changebillownerOnPage"]),
                            cuembw = Convert.ToBoolean(_dr["canusereditmaxbook_and_wait"]),
                            cuucs = Convert.ToBoolean(_dr["canuserupdateclass_status"]),
                            cucc = Convert.ToBoolean(_dr["canusercancel_class"]),
                            cucec = Convert.ToBoolean(_dr["canusercreateedit_class"]),
                            upc = Convert.ToBoolean(_dr["UndoProcessCommission"]),
                            cuvqs = Convert.ToBoolean(_dr["CanUserViewQuickSearch"]),
                            ctp = Convert.ToBoolean(_dr["CanTransferProduct"]),
                            cmli = Convert.ToBoolean(_dr["CanModifyLoyaltyInfo"]),
                            ctuecpp = Convert.ToBoolean(_dr["Canthisusereditclientprofilepage"]),
                            ctupr = Convert.ToBoolean(_dr["Canthisuserprintreciept"]),
                            ctuer = Convert.ToBoolean(_dr["Canthisuseremailreciept"]),
                            cmc = Convert.ToBoolean(_dr["Canmodifycommission"]),
                            cterb = Convert.ToBoolean(_dr["canthiseditrefferdby"]),
                            cualtt = Convert.ToBoolean(_dr["can_user_add_language_to_tenant"]),
                            ctbc = Convert.ToBoolean(_dr["canthisbouncecheck"]),
                            ews = Convert.ToBoolean(_dr["export_withsensitive"]),
                            sd = Convert.ToString(_dr["sensitivedata"]),
                            cuuemn = Convert.ToBoolean(_dr["can_user_update_emailidandmobilenumber"]),
                            dmsu = Convert.ToBoolean(_dr["DisallowManualStatusUpdate"]),
                            rsae = Convert.ToBoolean(_dr["renew_sms_and_email"]),
                            cuceb = Convert.ToBoolean(_dr["can_user_create_ExternalbillingNo"]),
                            cueeb = Convert.ToBoolean(_dr["can_user_edit_ExternalbillingNo"]),
                            cucer = Convert.ToBoolean(_dr["can_user_create_externalreceiptno"]),
                            cueer = Convert.ToBoolean(_dr["can_user_edit_externalreceiptno"]),
                            cucrw0v = Convert.ToBoolean(_dr["Can_user_create_receipt_with_0_value"]),
                            eid = Convert.ToInt32(_dr["EventId"]),
                            cbbo = Convert.ToBoolean(_dr["CanBeBillOwner"]),
                            cuucc = Convert.ToBoolean(_dr["can_user_update_Credit_Card"]),
                            cudrf = Convert.ToBoolean(_dr["can_user_download_rcc_file"]),
                            cucb = Convert.ToBoolean(_dr["can_user_create_Bill"]),
                            cuurf = Convert.ToBoolean(_dr["can_user_upload_rcc_file"]),
                            cvfd = Convert.ToString(_dr["canviewfollowups_dashboard"]),
                            curb = Convert.ToBoolean(_dr["can_user_refund_bill"]),
                            cutap = Convert.ToBoolean(_dr["canusertakeadvancepayment"]),
                            cufm = Convert.ToBoolean(_dr["canuserfreemembership"]),
                            nifd = Convert.ToString(_dr["NoOfInstanceFreezingDays"]),
                            cc = Convert.ToBoolean(_dr["cancelcontract"]),
                            ac = Convert.ToBoolean(_dr["activatecontract"]),
                            cugadw = Convert.ToBoolean(_dr["can_user_give_advancepayment_fromdigitalwallet"]),
                            ccemv = Convert.ToBoolean(_dr["can_change_expiry_morethanvaliddays"]),
                            cccm = Convert.ToBoolean(_dr["cancelcontractincurrentmonth"]),
                            ccwb = Convert.ToBoolean(_dr["cancelcontractwithbalance"]),
                            cugba = Convert.ToBoolean(_dr["can_user_give_backdatedadvance"]),
                            nai = Convert.ToBoolean(_dr["no_of_advanceinstance"]),
                            cmp = Convert.ToBoolean(_dr["ChangeMemberPhoto"]),
                            cr = Convert.ToBoolean(_dr["cancelreceipts"]),
                            cuscd = Convert.ToBoolean(_dr["can_user_search_all_center_data"]),
                            cuvfao = Convert.ToByte(_dr["can_user_view_followupcomment_AllOrOwn"]),
                            pat = dt2.AsEnumerable().Where(o => o.Field<int>("paac_templateId") == Convert.ToInt32(_dr["accesstemplateId"])).Select(o => new PageAccessTemplateCache
                            {
                                id = o.Field<int>("paac_id"),
                                modid = o.Field<int>("paac_moduleID"),
                                tempid = o.Field<int>("paac_templateId"),
                                pageid = o.Field<int>("paac_modulePageid"),
                            }).ToList<PageAccessTemplateCache>()

                        };

                        // Writes the rebuilt template under the same "T_<id>" key format that the
                        // readers derive from a user's tenant link.
                        this.WriteData("T_" + Convert.ToString(_dr["accesstemplateId"]), JsonConvert.SerializeObject(_useraccesstemplate));
                    }

                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion


        #region "Sub menus"
        /// <summary>
        /// Builds the sub-menu pages for one module. It follows the user's cached tenant link to
        /// the template, keeps that template's page grants for the module, and joins them with the
        /// static ModulePage table. The result is a DataSet whose first table holds the pages,
        /// followed by two empty tables.
        /// </summary>
        public System.Data.DataSet GetSubMenus(int userID, string moduleid, string tenantid, string CompanyID)
        {
            try
            {
                // The page catalogue from JsonTable.menu. Its mopa_* columns supply names, URLs
                // and display data for the granted pages.
                DataTable modola_Page_I_Tabs = ConvertJsonTableToDataTable("ModulePage");

                // Same user key format as SetMenus, for example user 42 reads "U_42".
                string key = "U_" + Convert.ToString(userID);
                string _UsercacheData = Convert.ToString(ReadData(key));
                if (string.IsNullOrEmpty(_UsercacheData))
                {
                    return new DataSet();

                }
                UsersCache _UsersCache = JsonConvert.DeserializeObject<UsersCache>(Convert.ToString(_UsercacheData));
                // Takes the first link for the tenant. With no match FirstOrDefault gives null,
                // reading tempid below throws, and the catch returns an empty DataSet.
                UserTenantAccessLinkCache usertenantaccesslink = _UsersCache.utal.Where(o => o.tentid == Convert.ToInt32(tenantid)).FirstOrDefault();


                // Switches to the template entry named by the link, for example tempid 7 reads
                // "T_7".
                key = "T_" + Convert.ToString(usertenantaccesslink.tempid);
                _UsercacheData = Convert.ToString(ReadData(key));
                if (string.IsNullOrEmpty(_UsercacheData))
                {
                    return new DataSet();

                }


                UserAccessTemplateCache _useraccesstemplatecache = JsonConvert.DeserializeObject<UserAccessTemplateCache>(Convert.ToString(_UsercacheData));
                // Keeps only grants whose module matches the requested one. For moduleid "2", only
                // pat entries with modid 2 remain.
                List<PageAccessTemplateCache> acc_condition_templates = (from o in _useraccesstemplatecache.pat
                                                                          where o.modid == Convert.ToInt32(moduleid)
                                                                          select o).ToList<PageAccessTemplateCache>();
                // Inner join on page id: catalogue pages without a grant drop out. A page granted
                // twice yields two rows, which the distinct copy below merges.
                var result = from mopa in modola_Page_I_Tabs.AsEnumerable()
                             join pat in acc_condition_templates on Convert.ToInt32(mopa["mopa_id"]) equals pat.pageid
                             select new
                             {
                                 mopa_id = Convert.ToInt32(mopa["mopa_id"]),
                                 mopa_name = Convert.ToString(mopa["mopa_name"]),
                                 mopa_navigateUrl = Convert.ToString(mopa["mopa_navigateUrl"]),
                                 mopa_desc = "",
                                 mopa_status = Convert.ToBoolean(mopa["mopa_status"]),
                                 paac_rights = 1,
                                 cco = _useraccesstemplatecache.cco,
                                 aso = _useraccesstemplatecache.aso,
                                 mopa_moduleid = Convert.ToInt32(mopa["mopa_moduleid"]),
                                 mopa_featurestaus = string.IsNullOrEmpty(Convert.ToString(mopa["mopa_featurestaus"])) ? "" : Convert.ToString(mopa["mopa_featurestaus"]),
                                 mopa_featureurl = string.IsNullOrEmpty(Convert.ToString(mopa["mopa_featureurl"])) ? "" : Convert.ToString(mopa["mopa_featureurl"]),
                                 mopa_cssclass = string.IsNullOrEmpty(Convert.ToString(mopa["mopa_cssclass"])) ? "" : Convert.ToString(mopa["mopa_cssclass"]),
                                 mopa_sprint = string.IsNullOrEmpty(Convert.ToString(mopa["mopa_sprint"])) ? "" : Convert.ToString(mopa["mopa_sprint"])
                             };

                // Round-trips the anonymous rows through JSON to get a DataTable, letting
                // Newtonsoft infer the column types from the values.
                DataTable dt = (DataTable)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(result), typeof(DataTable));
                bool ChangeBillOwnerRight = false;
                bool ChangeSessionOwnerRight = false;
                // For module 2, the template's cco and aso flags are read from the first joined
                // row. Every row carries the same template values. With no joined rows, Rows[0]
                // throws and the catch returns an empty DataSet.
                if (Convert.ToInt32(moduleid) == 2)
                {
                    ChangeBillOwnerRight = Convert.ToBoolean(dt.Rows[0]["cco"]);
                    ChangeSessionOwnerRight = Convert.ToBoolean(dt.Rows[0]["aso"]);
                }
                DataView ds = new DataView(dt);
                // Drops inactive pages and a fixed set of page ids. Page 82 is among them, so it
                // shows only when re-added below for module 2.
                ds.RowFilter = "mopa_status = 1 AND mopa_id NOT IN (36,46,48,57,58,59,107,82)";
                // The distinct copy keeps only the listed columns, dropping mopa_status, cco and
                // aso. The added rows below therefore only need these ten columns.
                dt = ds.ToTable(true, "mopa_id", "mopa_name", "mopa_navigateUrl", "mopa_desc", "paac_rights", "mopa_moduleid", "mopa_featurestaus", "mopa_featureurl", "mopa_cssclass", "mopa_sprint");
                // Re-adds fixed menu entries depending on the flags read earlier. For example, if
                // cco is true, page 82 appears at the end, after the catalogue rows.
                if (Convert.ToInt32(moduleid) == 2)
                {
                    if (ChangeBillOwnerRight == true)
                    {
                        // Built with NewRow so it takes the schema of the filtered table. Every
                        // column in that schema is given a value.
                        DataRow dr = dt.NewRow();
                        dr["mopa_id"] = 82;
                        dr["mopa_name"] = "Mass Client Rep Change";
                        dr["mopa_navigateUrl"] = "~/Transaction/MassClientRepchange_ff.aspx";
                        dr["mopa_desc"] = "Mass Client Rep Change";
                        dr["paac_rights"] = 1;
                        dr["mopa_moduleid"] = 2;
                        dr["mopa_featurestaus"] = "";
                        dr["mopa_featureurl"] = "";
                        dr["mopa_cssclass"] = "";
                        dr["mopa_sprint"] = "";
                        dt.Rows.Add(dr);
                    }
                    if (ChangeSessionOwnerRight == true)
                    {
                        // Page 130 is appended when the template's aso flag (from the
                        // AddSessionOwner column) is true.
                        DataRow dr = dt.NewRow();
                        dr["mopa_id"] = 130;
                        dr["mopa_name"] = "Mass Session Owner Change";
                        dr["mopa_navigateUrl"] = "~/Transaction/MassSessionOwnerchange_ff.aspx";
                        dr["mopa_desc"] = "Mass Session Owner Change";
                        dr["paac_rights"] = 1;
                        dr["mopa_moduleid"] = 2;
                        dr["mopa_featurestaus"] = "";
                        dr["mopa_featureurl"] = "";
                        dr["mopa_cssclass"] = "";
                        dr["mopa_sprint"] = "";
                        dt.Rows.Add(dr);
                    }
                }
                // The page table goes first, followed by two empty DataTables, so the returned set
                // always has three tables on success.
                DataSet ds2 = new DataSet();
                ds2.Tables.Add(dt);
                ds2.Tables.Add(new DataTable());
                ds2.Tables.Add(new DataTable());

                return ds2;
            }
            catch (Exception ex)
            {
                // On any failure the DataSet has no tables at all, unlike the three-table result
                // of the success path.
                return new DataSet();
            }
        }
        #endregion


        #region "Access Templates..."

        /// <summary>
        /// Returns the rights of the template that a user has for a tenant as a one-row DataTable.
        /// It follows the same user-key, tenant-link, template-key chain as the menu readers, then
        /// hands the cached object to _getUserAccessTemplate.
        /// </summary>
        public DataTable GetUserAccessTemplateDT(int userid, int tenantid)
        {
            try
            {
                string key = "U_" + Convert.ToString(userid);
                string _UsercacheData = Convert.ToString(ReadData(key));
                if (string.IsNullOrEmpty(_UsercacheData))
                {
                    return new DataTable();
                }
                UsersCache _UsersCache = JsonConvert.DeserializeObject<UsersCache>(Convert.ToString(_UsercacheData));
                // First link for the tenant wins. If none matches, null makes the next line throw,
                // which yields an empty DataTable.
                UserTenantAccessLinkCache usertenantaccesslink = _UsersCache.utal.Where(o => o.tentid == Convert.ToInt32(tenantid)).FirstOrDefault();
                // The template key is derived from the link, for example tempid 7 gives "T_7",
                // matching what SetMenus wrote.
                key = "T_" + Convert.ToString(usertenantaccesslink.tempid);
                _UsercacheData = Convert.ToString(ReadData(key));
                if (string.IsNullOrEmpty(_UsercacheData))
                {
                    return new DataTable();
                }
                UserAccessTemplateCache _useraccesstemplate = JsonConvert.DeserializeObject<UserAccessTemplateCache>(Convert.ToString(_UsercacheData));
                
                // No Redis access happens in the conversion, so it reflects the cached object as
                // it was read here.
                return _getUserAccessTemplate(_useraccesstemplate);
            }
            catch (Exception ex)
            {

                return new DataTable();
            }


        }
        /// <summary>
        /// Rebuilds a table row shaped like the template's database columns from the cached object.
        /// Every column is added without a type, so DataTable stores each value as a string: a true
        /// flag becomes "True" and a discount of 12.5 becomes "12.5".
        /// </summary>
        public static DataTable _getUserAccessTemplate(UserAccessTemplateCache _useraccesstemplate)
        {
            // A new table per call, so callers may change the result without affecting other
            // calls.
            DataTable templateDT = new DataTable();


            // Column names match the source column names used by SetMenus, so code that read the
            // database table can read this one by the same names.
            templateDT.Columns.Add("accesstemplateId");
            templateDT.Columns.Add("companyId");
            templateDT.Columns.Add("templateName");
            templateDT.Columns.Add("description");
            templateDT.Columns.Add("status");

            templateDT.Columns.Add("userDiscount");
            templateDT.Columns.Add("cancelbillsandreceipts");
            templateDT.Columns.Add("exporttoexcel");
            templateDT.Columns.Add("unlimitedfreeze");
            templateDT.Columns.Add("backdatedfreeze");
            templateDT.Columns.Add("changebillowner");
            templateDT.Columns.Add("changeCustomerOwner");
            templateDT.Columns.Add("changeServiceOwner");
            templateDT.Columns.Add("activationofActiveMembership");
            templateDT.Columns.Add("smsCustomer");
            templateDT.Columns.Add("createSmsTemplate");
            templateDT.Columns.Add("openCloseAccPeriod");
            templateDT.Columns.Add("recieveDailyReport");

            templateDT.Columns.Add("smsconfirmationreprotbyemail");
            templateDT.Columns.Add("createUpdateUser");
            // The created and updated columns exist only to keep the shape. No value is set for
            // them, so they hold DBNull.
            templateDT.Columns.Add("createdby");
            templateDT.Columns.Add("createdDate");
            templateDT.Columns.Add("updatedby");
            templateDT.Columns.Add("updateddate");
            templateDT.Columns.Add("moduleList");
            templateDT.Columns.Add("pagelist");
            templateDT.Columns.Add("oldTemplateid");
            templateDT.Columns.Add("Writeoff");
            templateDT.Columns.Add("ClearTemplate");
            templateDT.Columns.Add("AddSessionOwner");
            templateDT.Columns.Add("ChangeStatusOfNoShow");
            templateDT.Columns.Add("BackDatedEntry");
            templateDT.Columns.Add("EditCustomer");
            templateDT.Columns.Add("ReceiveCDR");
            templateDT.Columns.Add("CantakeAppointment");
            templateDT.Columns.Add("CanChangePaymentDetails");
            templateDT.Columns.Add("ReverseDepostionPaymentStatus");
            templateDT.Columns.Add("CreateEditBackDatedAppointments");
            templateDT.Columns.Add("modifyMembershipDates");
            templateDT.Columns.Add("showInManageTenantUser");

            templateDT.Columns.Add("forceactivate");

            templateDT.Columns.Add("CanBeClientRep");
            templateDT.Columns.Add("CanBeSessionOwner");
            templateDT.Columns.Add("UnlimitedFreezingDays");
            templateDT.Columns.Add("UserDis_OnCampaign");
            templateDT.Columns.Add("CanProcessCommission");

            templateDT.Columns.Add("ReceiveAttendanceEmailAlert");
            templateDT.Columns.Add("EditStaffAttendance");
            templateDT.Columns.Add("MarkAttendance");
            templateDT.Columns.Add("WebsiteEmailNotification");
            templateDT.Columns.Add("CanReceiveClearTemplateEmail");
            templateDT.Columns.Add("CanEditFirst_Middle_last_Name");
            templateDT.Columns.Add("CanUserGiveDiscountonTransfer");
            templateDT.Columns.Add("changebillownerOnPage");
            templateDT.Columns.Add("canusereditmaxbook_and_wait");
            templateDT.Columns.Add("canuserupdateclass_status");
            templateDT.Columns.Add("canusercancel_class");
            templateDT.Columns.Add("canusercreateedit_class");
            templateDT.Columns.Add("UndoProcessCommission");
            templateDT.Columns.Add("CanUserViewQuickSearch");
            templateDT.Columns.Add("CanTransferProduct");
            templateDT.Columns.Add("CanModifyLoyaltyInfo");
            templateDT.Columns.Add("Canthisusereditclientprofilepage");
            templateDT.Columns.Add("Canthisuserprintreciept");
            templateDT.Columns.Add("Canthisuseremailreciept");
            templateDT.Columns.Add("Canmodifycommission");
            templateDT.Columns.Add("canthiseditrefferdby");
            templateDT.Columns.Add("can_user_add_language_to_tenant");
            templateDT.Columns.Add("canthisbouncecheck");
            templateDT.Columns.Add("export_withsensitive");
            templateDT.Columns.Add("sensitivedata");
            templateDT.Columns.Add("can_user_update_emailidandmobilenumber");
            templateDT.Columns.Add("DisallowManualStatusUpdate");
            templateDT.Columns.Add("renew_sms_and_email");
            templateDT.Columns.Add("can_user_create_ExternalbillingNo");
            templateDT.Columns.Add("can_user_edit_ExternalbillingNo");
            templateDT.Columns.Add("can_user_create_externalreceiptno");
            templateDT.Columns.Add("can_user_edit_externalreceiptno");
            templateDT.Columns.Add("Can_user_create_receipt_with_0_value");
            templateDT.Columns.Add("EventId");

            templateDT.Columns.Add("CanBeBillOwner");
            templateDT.Columns.Add("can_user_update_Credit_Card");
            templateDT.Columns.Add("can_user_download_rcc_file");
            templateDT.Columns.Add("can_user_create_Bill");
            templateDT.Columns.Add("can_user_upload_rcc_file");
            templateDT.Columns.Add("canviewfollowups_dashboard");
            templateDT.Columns.Add("can_user_refund_bill");

            templateDT.Columns.Add("canusertakeadvancepayment");
            templateDT.Columns.Add("canuserfreemembership");
            templateDT.Columns.Add("NoOfInstanceFreezingDays");
            templateDT.Columns.Add("cancelcontract");
            templateDT.Columns.Add("activatecontract");
            templateDT.Columns.Add("can_user_give_advancepayment_fromdigitalwallet");

            templateDT.Columns.Add("can_change_expiry_morethanvaliddays");
            templateDT.Columns.Add("cancelcontractincurrentmonth");
            templateDT.Columns.Add("cancelcontractwithbalance");
            templateDT.Columns.Add("can_user_give_backdatedadvance");
            templateDT.Columns.Add("no_of_advanceinstance");
            templateDT.Columns.Add("ChangeMemberPhoto");
            templateDT.Columns.Add("cancelreceipts");
            templateDT.Columns.Add("can_user_search_all_center_data");
            templateDT.Columns.Add("can_user_view_followupcomment_AllOrOwn");

            // Exactly one row is built, filled from the object in the same order the columns were
            // added.
            DataRow dr = templateDT.NewRow();
            dr["accesstemplateId"] = _useraccesstemplate.tempid;
            dr["companyId"] = _useraccesstemplate.cid;
            dr["templateName"] = _useraccesstemplate.tname;
            // The cache does not carry a description, so it is set to an empty string here.
            dr["description"] = "";
            // The status is fixed to 1 rather than read from the cache, stored as the string "1"
            // in the untyped column.
            dr["status"] = 1;
            dr["userDiscount"] = _useraccesstemplate.udis;
            dr["cancelbillsandreceipts"] = _useraccesstemplate.cbr;
            dr["exporttoexcel"] = _useraccesstemplate.ete;
            dr["unlimitedfreeze"] = _useraccesstemplate.ulf;
            dr["backdatedfreeze"] = _useraccesstemplate.bdf;
            dr["changebillowner"] = _useraccesstemplate.cbo;
            dr["changeCustomerOwner"] = _useraccesstemplate.cco;
            dr["changeServiceOwner"] = _useraccesstemplate.cso;
            dr["activationofActiveMembership"] = _useraccesstemplate.aam;
            dr["smsCustomer"] = _useraccesstemplate.sc;
            dr["createSmsTemplate"] = _useraccesstemplate.cst;
            dr["openCloseAccPeriod"] = _useraccesstemplate.ocap;
            dr["recieveDailyReport"] = _useraccesstemplate.rdr;
            dr["smsconfirmationreprotbyemail"] = _useraccesstemplate.scre;
            dr["createUpdateUser"] = _useraccesstemplate.cus;
            dr["moduleList"] = _useraccesstemplate.ml;
            dr["pagelist"] = _useraccesstemplate.pl;
            dr["oldTemplateid"] = _useraccesstemplate.otid;
            dr["Writeoff"] = _useraccesstemplate.wo;
            dr["ClearTemplate"] = _useraccesstemplate.ct;
            // The AddSessionOwner column is fed from aso, which the cache fills from the
            // AddSessionOwner column.
            dr["AddSessionOwner"] = _useraccesstemplate.aso;
            dr["ChangeStatusOfNoShow"] = _useraccesstemplate.csns;
            dr["BackDatedEntry"] = _useraccesstemplate.bde;
            dr["EditCustomer"] = _useraccesstemplate.ec;
            dr["ReceiveCDR"] = _useraccesstemplate.rcdr;
            dr["CantakeAppointment"] = _useraccesstemplate.cta;
            dr["CanChangePaymentDetails"] = _useraccesstemplate.ccpd;
            dr["ReverseDepostionPaymentStatus"] = _useraccesstemplate.rdps;
            dr["CreateEditBackDatedAppointments"] = _useraccesstemplate.cebda;
            dr["modifyMembershipDates"] = _useraccesstemplate.mmd;
            dr["showInManageTenantUser"] = _useraccesstemplate.simtu;
            dr["forceactivate"] = _useraccesstemplate.fc;

            dr["CanBeClientRep"] = _useraccesstemplate.cbcr;
            dr["CanBeSessionOwner"] = _useraccesstemplate.cbso;
            dr["UnlimitedFreezingDays"] = _useraccesstemplate.ulfd;
            dr["UserDis_OnCampaign"] = _useraccesstemplate.udoc;
            dr["CanProcessCommission"] = _useraccesstemplate.cpc;
            dr["ReceiveAttendanceEmailAlert"] = _useraccesstemplate.raea;
            dr["EditStaffAttendance"] = _useraccesstemplate.esa;
            dr["MarkAttendance"] = _useraccesstemplate.ma;
            dr["WebsiteEmailNotification"] = _useraccesstemplate.wen;
            dr["CanReceiveClearTemplateEmail"] = _useraccesstemplate.crcte;
            dr["CanEditFirst_Middle_last_Name"] = _useraccesstemplate.cefn;
            dr["CanUserGiveDiscountonTransfer"] = _useraccesstemplate.cugdt;
            dr["changebillownerOnPage"] = _useraccesstemplate.cbop;
            dr["canusereditmaxbook_and_wait"] = _useraccesstemplate.cuembw;
            dr["canuserupdateclass_status"] = _useraccesstemplate.cuucs;
            dr["canusercancel_class"] = _useraccesstemplate.cucc;
            dr["canusercreateedit_class"] = _useraccesstemplate.cucec;
            dr["UndoProcessCommission"] = _useraccesstemplate.upc;
            dr["CanUserViewQuickSearch"] = _useraccesstemplate.cuvqs;
            dr["CanTransferProduct"] = _useraccesstemplate.ctp;
            dr["CanModifyLoyaltyInfo"] = _useraccesstemplate.cmli;
            dr["Canthisusereditclientprofilepage"] = _useraccesstemplate.ctuecpp;
            dr["Canthisuserprintreciept"] = _useraccesstemplate.ctupr;
            dr["Canthisuseremailreciept"] = _useraccesstemplate.ctuer;
            dr["Canmodifycommission"] = _useraccesstemplate.cmc;
            dr["canthiseditrefferdby"] = _useraccesstemplate.cterb;
            dr["can_user_add_language_to_tenant"] = _useraccesstemplate.cualtt;
            dr["canthisbouncecheck"] = _useraccesstemplate.ctbc;
            dr["export_withsensitive"] = _useraccesstemplate.ews;
            dr["sensitivedata"] = _useraccesstemplate.sd;
            dr["can_user_update_emailidandmobilenumber"] = _useraccesstemplate.cuuemn;
            dr["DisallowManualStatusUpdate"] = _useraccesstemplate.dmsu;
            dr["renew_sms_and_email"] = _useraccesstemplate.rsae;
            dr["can_user_create_ExternalbillingNo"] = _useraccesstemplate.cuceb;
            dr["can_user_edit_ExternalbillingNo"] = _useraccesstemplate.cueeb;
            dr["can_user_create_externalreceiptno"] = _useraccesstemplate.cucer;
            dr["can_user_edit_externalreceiptno"] = _useraccesstemplate.cueer;
            dr["Can_user_create_receipt_with_0_value"] = _useraccesstemplate.cucrw0v;
            dr["EventId"] = _useraccesstemplate.eid;
            dr["CanBeBillOwner"] = _useraccesstemplate.cbbo;
            dr["can_user_update_Credit_Card"] = _useraccesstemplate.cuucc;
            dr["can_user_download_rcc_file"] = _useraccesstemplate.cudrf;
            dr["can_user_create_Bill"] = _useraccesstemplate.cucb;
            dr["can_user_upload_rcc_file"] = _useraccesstemplate.cuurf;
            dr["canviewfollowups_dashboard"] = _useraccesstemplate.cvfd;
            dr["can_user_refund_bill"] = _useraccesstemplate.curb;
            dr["canusertakeadvancepayment"] = _useraccesstemplate.cutap;
            dr["canuserfreemembership"] = _useraccesstemplate.cufm;
            dr["NoOfInstanceFreezingDays"] = _useraccesstemplate.nifd;
            dr["cancelcontract"] = _useraccesstemplate.cc;
            dr["activatecontract"] = _useraccesstemplate.ac;
            dr["can_user_give_advancepayment_fromdigitalwallet"] = _useraccesstemplate.cugadw;
            dr["can_change_expiry_morethanvaliddays"] = _useraccesstemplate.ccemv;
            dr["cancelcontractincurrentmonth"] = _useraccesstemplate.cccm;
            dr["cancelcontractwithbalance"] = _useraccesstemplate.ccwb;
            dr["can_user_give_backdatedadvance"] = _useraccesstemplate.cugba;
            dr["no_of_advanceinstance"] = _useraccesstemplate.nai;
            dr["ChangeMemberPhoto"] = _useraccesstemplate.cmp;
            dr["cancelreceipts"] = _useraccesstemplate.cr;
            dr["can_user_search_all_center_data"] = _useraccesstemplate.cuscd;
            // cuvfao is a byte, so a value such as 2 is stored as the text "2".
            dr["can_user_view_followupcomment_AllOrOwn"] = _useraccesstemplate.cuvfao;
            // The row is added only after all fields are set, so callers always get a single
            // complete row.
            templateDT.Rows.Add(dr);
            return templateDT;
        }
        #endregion
    }
}
