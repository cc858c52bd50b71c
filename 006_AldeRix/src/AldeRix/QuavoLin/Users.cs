/*
 * Extends CylaRio.Users with methods that turn the object's inherited and added fields into
 * MySqlParameter arrays and pass them to the AldeRix.VelneVik.Users data methods, which run the
 * queries and updates. Callers set fields such as user_userId, user_companyId or utal_tenantId
 * first and then call the matching public method, since each parameter builder reads those fields
 * at call time. In login, Validatelogin loads the user, ValidateUser checks status and IP rules
 * and records the outcome in AccessStatus, and TimeStamp_Insert copies that outcome into objparam,
 * which supplies the parameters for a login audit row written inside a transaction. Most public
 * methods log exceptions and return an empty or zero result, but UserPassword_Update logs and
 * rethrows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Net.Mail;
using AldeRix.CylaRio;
using MySql.Data.MySqlClient;
using System.Net.NetworkInformation;
using System.Web;
using AldeRix.QuavoLin.Helper;
using System.ServiceModel.Channels;


namespace AldeRix.QuavoLin
{
    public partial class Users : CylaRio.Users
    {

        /// <summary>
        /// Text written to the login audit row. ValidateUser and the failed-login branch of
        /// Validatelogin overwrite it, and TimeStamp_Insert reads it, so it must be set before
        /// TimeStamp_Insert runs.
        /// </summary>
        string AccessStatus = "Access Granted";
        /// <summary>
        /// These nullable fields hide base members of the same names. The appointment parameter
        /// builders read them to tell "not given" (null) apart from an explicit value.
        /// </summary>
        public new int? uat_status;
        public new bool? uat_CantakeAppointment;
        public new int? utal_tenantId;

        /// <summary>
        /// Created fresh by each Validatelogin call. It carries the login lookup values and then
        /// the audit values that objparam.TimeStamp_Insert() turns into parameters.
        /// </summary>
        TableParameters objparam;

        /// <summary>
        /// The current date is taken in the time zone of utal_tenantId, and a null tenant becomes 0
        /// through Convert.ToInt32. Converting the DateTime to text and back drops any fraction of
        /// a second.
        /// </summary>
        private MySqlParameter[] GetById_Param()
        {
            MySqlParameter[] arParms = new MySqlParameter[2] {  
                               new MySqlParameter("@User_Userid", this.user_userId), new MySqlParameter("@CurrentDate", Convert.ToDateTime(TimeZoneConverter.GetCurrentTimeByTimeZone(Common.GetTenantTimeZone(Convert.ToInt32(utal_tenantId))).DateTime.ToString()))
                                };
            return arParms;
        }

        private MySqlParameter[] Company_Users_forAppointment_Param()
        {
            // For template status, null and 0 both become DBNull. For user status and
            // can-take-appointment, the false case is 0, and null becomes DBNull.
            MySqlParameter[] param = new MySqlParameter[6] {
                new MySqlParameter("@userId",  (this.user_userId == null ? DBNull.Value : (object)this.user_userId)),
                new MySqlParameter("@companyid", (this.user_companyId == null ? DBNull.Value : (object)this.user_companyId)),
                new MySqlParameter("@tenantid", this.utal_tenantId),
                new MySqlParameter("@templatestatus",(this.uat_status==null? DBNull.Value : (this.uat_status==0? DBNull.Value : (object)this.uat_status))),
                (this.user_status==null ? new MySqlParameter("@userstatus", DBNull.Value) : (this.user_status==true ? new MySqlParameter("@userstatus", 1) : new MySqlParameter("@userstatus", (object)0))),
                (this.uat_CantakeAppointment==null ? new MySqlParameter("@cantakeappointment", DBNull.Value) : (uat_CantakeAppointment==false? new MySqlParameter("@cantakeappointment", (object)0) : new MySqlParameter("@cantakeappointment", 1)))
               };

            return param;
        }
        /// <summary>
        /// Unlike the builder above, null user status or null can-take-appointment becomes 0, not
        /// DBNull. Template status and user_userIds are passed unchanged.
        /// </summary>
        private MySqlParameter[] Company_Users_forAppointment_Param_New()
        {
            MySqlParameter[] param = new MySqlParameter[6] {
                new MySqlParameter("@userId",  this.user_userIds),
                new MySqlParameter("@companyid", (this.user_companyId )),
                new MySqlParameter("@tenantid", this.utal_tenantId),
                new MySqlParameter("@templatestatus", (this.uat_status)),
                new MySqlParameter("@userstatus", (this.user_status==true ? 1 : 0 )),
                new MySqlParameter("@cantakeappointment", (this.uat_CantakeAppointment==true  ? 1 : 0 ))
               };

            return param;
        }
        /// <summary>
        /// The password, old password and update date all go to the same update call, so the data
        /// layer receives both passwords together.
        /// </summary>
        private MySqlParameter[] UserPasswordUpdate_param()
        {
            MySqlParameter[] arParms = new MySqlParameter[4] { 
                                new MySqlParameter("@Password", this.user_password),
                                new MySqlParameter("@UserId", this.user_userId),
                                new MySqlParameter("@Date", Common.ToDateTime(this.user_PasswordUpdatedDate.DateTime)),
                                new MySqlParameter("@OldPassword", this.user_oldpassword)
                                };
            return arParms;
        }

        private MySqlParameter[] UserLanguageUpdate_param()
        {
            MySqlParameter[] arParms = new MySqlParameter[2] { 
                                new MySqlParameter("@Language", this.user_DefaultLanguage),
                                new MySqlParameter("@UserId", this.user_userId)
                                };
            return arParms;
        }

        private MySqlParameter[] UserMobileNoUpdate_param()
        {
            MySqlParameter[] arParms = new MySqlParameter[3] { 
                                new MySqlParameter("@MobileNo", this.user_MobileNo),
                                new MySqlParameter("@CountryCode", this.user_MobileCountryCode),
                                new MySqlParameter("@UserId", this.user_userId)
                                };
            return arParms;
        }

        private MySqlParameter[] UserBirthdateUpdate_param()
        {
            // A birthdate whose text equals the literal below sends null. That literal is how an
            // unset DateTime prints under en-US formatting, so a default birthdate is stored as no
            // date there.
            MySqlParameter[] arParms = new MySqlParameter[2] { 
                                new MySqlParameter("@Birthdate", (this.user_Birthdate.ToString() == "1/1/0001 12:00:00 AM"?null:(object)this.user_Birthdate) ),//Birthdate
                                new MySqlParameter("@UserId", this.user_userId)
                                };
            return arParms;
        }

        private MySqlParameter[] GetUserAccountInfo_param()
        {
            // CurrentDate is passed as already set on the object. Unlike GetById_Param, no time
            // zone conversion is done here.
            MySqlParameter[] arParms = new MySqlParameter[2] { 
                                new MySqlParameter("@UserId", this.user_userId), new MySqlParameter("@CurrentDate", this.CurrentDate)
                                };
            return arParms;
        }

        /// <summary>
        /// Uploader, user, company and creation date come from inherited user_ fields, and the
        /// image extension comes from ImageExtension. All of them must be set before
        /// UserPhoto_Update is called.
        /// </summary>
        private MySqlParameter[] UserPhotoUpdate_param()
        {
            MySqlParameter[] arParms = new MySqlParameter[5] { 
                                new MySqlParameter("@p_ImageExtension", this.ImageExtension),
                                new MySqlParameter("@p_UploadedBy",this.user_createdby),
                                new MySqlParameter("@p_UserId", this.user_userId),
                                new MySqlParameter("@p_CompanyId", this.user_companyId),
                                new MySqlParameter("@p_CreatedDate", Common.ToDateTime(this.user_createddate.DateTime))
                                };
            return arParms;
        }

        /// <summary>
        /// Returns an empty table with seven untyped columns, which default to string. The column
        /// names mirror the audit values that TimeStamp_Insert collects.
        /// </summary>
        private DataTable dtTimestamp()
        {
            DataTable dtTimeStamp = new DataTable();

            dtTimeStamp.Columns.Add("Login_Id");
            dtTimeStamp.Columns.Add("UserName");
            dtTimeStamp.Columns.Add("UserId");
            dtTimeStamp.Columns.Add("companyid");
            dtTimeStamp.Columns.Add("IP_Address");
            dtTimeStamp.Columns.Add("CompanyName");
            dtTimeStamp.Columns.Add("Message");

            return dtTimeStamp;
        }
       #region Common

        /// <summary>
        /// Returns true, and sets dt to the user row, only when a user matches and ValidateUser
        /// reports Success. In every other case dt is left unchanged. If an exception is thrown it
        /// is logged and false is returned, and error may still read Success. Each attempt, matched
        /// or not, also writes an audit row.
        /// </summary>
        public bool Validatelogin(IDictionary<string, object> odata, ref DataTable dt, out ErrorCodes error)
        {
            MySqlTransaction objTransaction = null;

            DataTable dtuser = null;
            error = ErrorCodes.Success;
            bool Isvalid = false;

            objparam = new TableParameters();

            try
            {

                objparam.User_ValidateLogin_username = Convert.ToString(odata["username"]);
                objparam.User_ValidateLogin_companyid = Convert.ToInt32(odata["companyid"]);
                objparam.User_ValidateLogin_password = Convert.ToString(odata["password"]);

                // The lookup uses username, company ID and password together. No matching row is
                // the only way to reach the invalid-credentials branch.
                dtuser = AldeRix.VelneVik.Users.Users_GetByCompany(objparam.User_ValidateLogin());

                if (dtuser.Rows.Count > 0)
                {
                    // This sets error and AccessStatus. A blocked or inactive user still has a
                    // row, so the audit below runs and records the reason.
                    ValidateUser(dtuser, Convert.ToString(odata["ipaddress"]), out error);
                }
                else
                {
                    Isvalid = false;
                    // With no match, one row is added to the empty result schema and filled with
                    // the submitted values and user ID 0. This gives TimeStamp_Insert a row to
                    // read for the audit record.
                    dtuser.Rows.Add(1);

                    dtuser.Rows[0]["user_logon"] = Convert.ToString(odata["username"]);
                    dtuser.Rows[0]["user_companyId"] = Convert.ToString(odata["companyid"]);
                    dtuser.Rows[0]["user_password"] = Convert.ToString(odata["password"]);
                    dtuser.Rows[0]["user_userId"] = 0;
                    AccessStatus = "Invalid LoginId or Password";

                    dtuser.AcceptChanges();

                    // At this point error is still Success, so TimeStamp_Insert takes its
                    // row-reading branch. It reads the blank name fields and user ID 0 from the
                    // added row, along with the "Invalid LoginId or Password" status.
                    TimeStamp_Insert(dtuser, error, Convert.ToString(odata["ipaddress"]), Convert.ToString(odata["username"]), Convert.ToInt32(odata["companyid"]));
                   
                   
                    objTransaction = AldeRix.VelneVik.DataProvider.GetTransaction();

                    // objparam.TimeStamp_Insert() must follow the TimeStamp_Insert call above,
                    // because it builds its parameters from the objparam fields that call has just
                    // set.
                    int count = AldeRix.VelneVik.Users.UserTimeStamp_insert(objTransaction, objparam.TimeStamp_Insert());

                    if (count > 0)
                    {
                        // The commit happens only when a row was inserted and the connection is
                        // still open. Otherwise the finally block disposes the transaction without
                        // committing.
                        if (objTransaction.Connection != null)
                            if (objTransaction.Connection.State == System.Data.ConnectionState.Open)
                                objTransaction.Commit();
                    }
                    // The error code is set only after the audit call. Setting it earlier would
                    // send TimeStamp_Insert down its anonymous branch.
                    error = ErrorCodes.Invalid_Username_or_password;
                    return Isvalid;
                }

                // For a found user, error now carries ValidateUser's result. Success records the
                // user's name and company, and any other code records an anonymous entry with the
                // access status text.
                TimeStamp_Insert(dtuser, error, Convert.ToString(odata["ipaddress"]), Convert.ToString(odata["username"]), Convert.ToInt32(odata["companyid"]));
                
                objTransaction = AldeRix.VelneVik.DataProvider.GetTransaction();
                
                int insertedRows = AldeRix.VelneVik.Users.UserTimeStamp_insert(objTransaction, objparam.TimeStamp_Insert());

                if (insertedRows > 0)
                {
                    if (objTransaction.Connection != null)
                        if (objTransaction.Connection.State == System.Data.ConnectionState.Open)
                            objTransaction.Commit();
                }


                if (error == ErrorCodes.Success)
                {
                    Isvalid = true;
                    dt = dtuser;
                }
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }

            finally
            {
                if (objTransaction != null)
                {
                    if (objTransaction != null) objTransaction.Dispose();
                }
            }

            return Isvalid;
        }
        /// <summary>
        /// Checks the user against user_ipSetting alone and does not merge in the tenant IP list.
        /// Active status is "True" or "1", and an empty setting or "any" grants access.
        /// </summary>
        private void ValidateUserOld(DataTable dt, string ipaddress, out ErrorCodes error)
        {
            error = ErrorCodes.Success;

            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    if ((Convert.ToString(dt.Rows[0]["user_status"]) == "True") || (Convert.ToString(dt.Rows[0]["user_status"]) == "1"))
                    {
                        if (!string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["user_ipSetting"])))
                        {
                            if (Convert.ToString(dt.Rows[0]["user_ipSetting"]) == "any")
                            {
                                AccessStatus = "Access Granted";
                            }
                            else
                            {
                                if (!IsIpAddressInList(Convert.ToString(dt.Rows[0]["user_ipSetting"]), ipaddress))
                                {
                                    error = ErrorCodes.Blocked_by_IP;
                                    AccessStatus = "Access blocked by Ip";
                                }
                                else
                                {
                                    AccessStatus = "Access Granted";
                                }
                            }
                        }
                        else
                            AccessStatus = "Access Granted";
                    }
                    else
                    {
                        error = ErrorCodes.InActive_User;
                        AccessStatus = "In Active User";
                    }
                }
                else
                {
                    error = ErrorCodes.Invalid_Username_or_password;
                }
            }
            else
                error = ErrorCodes.Invalid_Username_or_password;
        }

        private void ValidateUser(DataTable dt, string ipaddress, out ErrorCodes error)
        {
            string strIPAdrress = string.Empty;
            // The tenant list comes back already prefixed with a comma, which is why it can be
            // appended directly to the user's setting below.
            strIPAdrress = GetTenantIPAddress(Convert.ToInt32(dt.Rows[0]["user_userId"]));

            error = ErrorCodes.Success;

            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    if ((Convert.ToString(dt.Rows[0]["user_status"]) == "True") || (Convert.ToString(dt.Rows[0]["user_status"]) == "1"))
                    {
                        if (!(Convert.ToString(dt.Rows[0]["user_ipSetting"]) == "any") && !string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["user_ipSetting"])))
                        {
                            if (Convert.ToString(dt.Rows[0]["user_ipSetting"]) == "centerip")
                            {
                                // If the tenant has no IPs, strIPAdrress is empty, the check
                                // returns false, and a "centerip" user is blocked.
                                if (!IsIpAddressInList(strIPAdrress, ipaddress))
                                {
                                    error = ErrorCodes.Blocked_by_IP;
                                    AccessStatus = "Access blocked by Ip";
                                }
                                else
                                {
                                    AccessStatus = "Access Granted";
                                }
                            }
                            else
                            {
                                if (!IsIpAddressInList(Convert.ToString(dt.Rows[0]["user_ipSetting"]) + strIPAdrress, ipaddress))
                                {
                                    error = ErrorCodes.Blocked_by_IP;
                                    AccessStatus = "Access blocked by Ip";
                                }
                                else
                                {
                                    AccessStatus = "Access Granted";
                                }
                            }

                        }
                        else
                            AccessStatus = "Access Granted";
                    }
                    else
                    {
                        error = ErrorCodes.InActive_User;
                        AccessStatus = "In Active User";
                    }
                }
                else
                {
                    error = ErrorCodes.Invalid_Username_or_password;
                }
            }
            else
                error = ErrorCodes.Invalid_Username_or_password;
        }

        private static bool IsIpAddressInList(string ipList, string ipaddress)
        {
            if (string.IsNullOrEmpty(ipList) || string.IsNullOrEmpty(ipaddress))
                return false;

            string address = ipaddress.Trim();
            foreach (string entry in ipList.Split(','))
            {
                if (string.Equals(entry.Trim(), address, StringComparison.Ordinal))
                    return true;
            }
            return false;
        }

        public string GetTenantIPAddress(int userid)
        {
            DataTable dt = new DataTable();

            string strtenantipaddress = string.Empty;
            dt = AldeRix.VelneVik.Users.getTenantIPAddress(userid);
            // Only the first cell of the first row is used. A DBNull cell converts to an empty
            // string.
            strtenantipaddress = Convert.ToString(dt.Rows[0][0]);
            if (strtenantipaddress != string.Empty)
            {
                strtenantipaddress = "," + strtenantipaddress;
            }
            return strtenantipaddress;
        }

        /// <summary>
        /// Any exception is logged and an empty table is returned, while error stays Success.
        /// </summary>
        public DataTable getHostHeader(string strHost, out ErrorCodes error)
        {
            error = ErrorCodes.Success;
            DataTable dt = new DataTable();
            try
            {
                dt = AldeRix.VelneVik.Users.getHostHeader(strHost);

            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return dt;

        }

        /// <summary>
        /// The userid argument holds the login name and is stored as the audit username. On Success
        /// with no rows, no objparam fields are set. Any other error code records "Anonymous" for
        /// name and company, with user ID 0.
        /// </summary>
        private void TimeStamp_Insert(DataTable dt, ErrorCodes error, string ipaddress, string userid, int companyId)
        {
            if (error == ErrorCodes.Success)
            {
                if (dt.Rows.Count > 0)
                {
                    objparam.TimeStamp_username = userid;
                    // A space joins first and last name, so missing parts still leave the space,
                    // for example " Smith".
                    objparam.TimeStamp_name = Convert.ToString(dt.Rows[0]["user_FirstName"]) + ' ' + Convert.ToString(dt.Rows[0]["user_lastName"]);
                    objparam.TimeStamp_userId = Convert.ToInt32(dt.Rows[0]["user_userId"]);
                    objparam.Timestamp_companyid = companyId;
                    objparam.TimeStamp_HostAddress = ipaddress;
                    objparam.TimeStamp_Companyname = Convert.ToString(dt.Rows[0]["Comp_Name"]);
                    objparam.TimeStamp_AccessStatus = AccessStatus;
                }
            }
            else
            {
                objparam.TimeStamp_username = userid;
                objparam.TimeStamp_name = "Anonymous";
                objparam.TimeStamp_userId = 0;
                objparam.Timestamp_companyid = companyId;
                objparam.TimeStamp_HostAddress = ipaddress;
                objparam.TimeStamp_Companyname = "Anonymous";
                objparam.TimeStamp_AccessStatus = AccessStatus;
            }

        }

        #endregion
        /// <summary>
        /// The connection is handed to the data layer and the reader is returned open. The caller
        /// owns and must dispose it. On an exception the result is null after logging.
        /// </summary>
        public MySqlDataReader Company_Users_forAppointment()
        {
            MySqlDataReader sdr = null;

            MySqlConnection myConnection = AldeRix.VelneVik.DataProvider.GetConnection();
            try
            {
                sdr = AldeRix.VelneVik.Users.Company_Users_forAppointment(myConnection, Company_Users_forAppointment_Param());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return sdr;
        }
        /// <summary>
        /// Same flow as Company_Users_forAppointment, but it uses the _New parameter builder, which
        /// sends 0 instead of DBNull for unset flags.
        /// </summary>
        public MySqlDataReader Company_Users_forAppointment_New()
        {
            MySqlDataReader sdr = null;

            MySqlConnection myConnection = AldeRix.VelneVik.DataProvider.GetConnection();
            try
            {
                sdr = AldeRix.VelneVik.Users.Company_Users_forAppointment_New(myConnection, Company_Users_forAppointment_Param_New());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return sdr;
        }
        public string Company_Users_forAppointment_AsJson()
        {
            string custJsonString = null;
            // The connection opened here is disposed when the block ends. The reader itself comes
            // from a separate connection obtained inside Company_Users_forAppointment.
            using (MySqlConnection myConnection = AldeRix.VelneVik.DataProvider.GetConnection())
            {
                using (MySqlDataReader sdr = Company_Users_forAppointment())
                    if (sdr.HasRows)
                        custJsonString = JSONHelper.GetJson(sdr, "Userid", "UserName", "user_Department", "user_Designation", "User_Status", "Available");
                    else
                        custJsonString = "[]";

            }
            return custJsonString;

        }

        /// <summary>
        /// Returns the data layer's active-user-for-bill-owner table for the given company. On an
        /// exception it returns an empty table.
        /// </summary>
        public DataTable CompanyUserGetAll(int companyId)
        {
            DataTable dt = new DataTable();

            try
            {
               
                dt=AldeRix.VelneVik.Users.ActiveUser_ForBillOwner(companyId);

            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return dt;
        }

        /// <summary>
        /// Reads user_userId and CurrentDate through GetUserAccountInfo_param. On failure it
        /// returns an empty table.
        /// </summary>
        public DataTable UserAccountInfoGetAll()
        {
            DataTable dt = new DataTable();

            try
            {

                dt = AldeRix.VelneVik.Users.GetUserAccountInfo(GetUserAccountInfo_param());

            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return dt;
        }

        /// <summary>
        /// Unlike the other update methods, this one rethrows after logging, so callers see the
        /// failure instead of a 0 result.
        /// </summary>
        public int UserPassword_Update()
        {
            int output = 0;
            try
            {

                output = AldeRix.VelneVik.Users.UserPassword_Update(UserPasswordUpdate_param());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
                throw ex;
            }

            return output;
        }
        /// <summary>
        /// A 0 result can mean either no rows were updated or an exception was logged, and the
        /// caller cannot tell which.
        /// </summary>
        public int UserLanguage_Update()
        {
            int output = 0;
            try
            {
                output = AldeRix.VelneVik.Users.UserLanguage_Update(UserLanguageUpdate_param());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }

            return output;
        }
        public int UserMobileNo_Update()
        {
            int output = 0;
            try
            {
                output = AldeRix.VelneVik.Users.UserMobileNo_Update(UserMobileNoUpdate_param());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return output;
        }
        public int UserBirthdate_Update()
        {
            int output = 0;
            try
            {
                output = AldeRix.VelneVik.Users.UserBirthdate_Update(UserBirthdateUpdate_param());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return output;
        }

        public int UserPhoto_Update()
        {
            int output = 0;
            try
            {
                output = AldeRix.VelneVik.Users.UserPhoto_Update(UserPhotoUpdate_param());

            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return output;
        }

        /// <summary>
        /// No try/catch here, so data layer exceptions reach the caller. The returned reader must
        /// be disposed by the caller.
        /// </summary>
        public MySqlDataReader GetUserById()
        {
            return AldeRix.VelneVik.Users.GetUserById(GetById_Param());
        }

        /// <summary>
        /// The caller supplies the parameter array directly, bypassing GetById_Param and its tenant
        /// time zone date.
        /// </summary>
        public MySqlDataReader GetUserByUserId(MySqlParameter[] param)
        {
            return AldeRix.VelneVik.Users.GetUserById(param);
        }

        /// <summary>
        /// A company ID of 0 is sent as null, while null stays null. Empty strings become null, and
        /// each nullable bool becomes "1", "0" or null. For example, (0, "", true, "bob", null)
        /// sends null, null, "1", "bob", null.
        /// </summary>
        public new static DataTable getUserDetails(int? companyid, string companyname, bool? companystatus, string userlogon, bool? userstatus)
        {
            MySqlParameter[] mycoll = new MySqlParameter[5]{
                                new MySqlParameter("@comp_companyID", (companyid == 0 ? null : companyid)),
                                new MySqlParameter("@comp_name",(string.IsNullOrEmpty(companyname) ? null : companyname)),
                                new MySqlParameter("@comp_status",(!companystatus.HasValue ?  null : (Convert.ToBoolean(companystatus) ? "1" : "0"))),
                                new MySqlParameter("@user_Logon",(string.IsNullOrEmpty(userlogon) ? null : userlogon)),
                                 new MySqlParameter("@user_status",(!userstatus.HasValue? null : (Convert.ToBoolean(userstatus) ? "1" : "0"))),
                                 };

            return AldeRix.VelneVik.Users.getUserDetails(mycoll);
        }
        //This method is used to validate the forgotPassword Deatisl.
        public new static DataSet ValidateUserDetails(MySqlParameter[] param)
        {
            return AldeRix.VelneVik.Users.ValidateUserForgot(param);
        }
        //This is used to valid the post method calling.
        public new static DataSet validatePostMethod(MySqlParameter[] param)
        {
            return AldeRix.VelneVik.Users.ValidatePostData(param);
        }

        public new static DataSet verifyPostMethodkey(MySqlParameter[] param)
        {
            return AldeRix.VelneVik.Users.verifyKey(param);
        }

        /// <summary>
        /// Unlike the other methods, this one calls FFDataLayer.Users rather than
        /// AldeRix.VelneVik.Users.
        /// </summary>
        public new static int ManageMasterLog(MySqlParameter[] param)
        {
            return FFDataLayer.Users.MasterLog(param);
        }

        public static DataTable Users_GetSingle(int UserId, int CompanyId)
        {
            // These parameter names use a "par_" prefix without "@", which differs from the other
            // builders in this class.
            MySqlParameter[] arParms = new MySqlParameter[2]{
                                new MySqlParameter("par_User_Userid",UserId),
                                new MySqlParameter("par_user_companyId",CompanyId)
                                };


            return AldeRix.VelneVik.Users.Users_GetSingle(arParms);
        }
    }
}
