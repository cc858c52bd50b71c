using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using AccessControl_V2_Service.DataAccessLayer;
using AccessControl_V2_Service.Entities;
using MySql.Data.MySqlClient;

namespace AccessControl_V2_Service
{
    /// <summary>
    /// Session, reads from the server, writes from the kiosks and pushes to the connected kiosks.
    /// </summary>
    public partial class Ac_AccessControlService : IAc_AccessControlService
    {
        /// <summary>
        /// Callback channels of the connected kiosks, by machine key.
        /// </summary>
        private static readonly ConcurrentDictionary<string, IAc_AccessControlServiceCallback> ConnectedMachines = new ConcurrentDictionary<string, IAc_AccessControlServiceCallback>();

        #region Session and machine

        /// <summary>
        /// Registers the kiosk's session for callbacks and returns its configuration (Used tells whether
        /// the key is already taken); null for an unknown tenant or machine key.
        /// </summary>
        public Ac_AuthMachineTenantConfig ConnectMachine(Ac_AuthMachineTenantConfig tenant)
        {
            MySqlParameter[] param = { new MySqlParameter("@TenantId", tenant.TenantId), new MySqlParameter("@MachineKey", tenant.MachineKey) };
            // Only the first matching row is used; no row means no registration and a null result.
            Ac_AuthMachineTenantConfig config = ReadList<Ac_AuthMachineTenantConfig>(AccessControlSQL.AC_AuthMachineTenantConfig_GetAll_Sync(param)).FirstOrDefault();
            if (config != null)
            {
                // Only valid inside a duplex WCF call: the channel comes from the current
                // operation context. It is stored under the key read from the database, not the
                // one sent by the kiosk.
                ConnectedMachines[config.MachineKey] = OperationContext.Current.GetCallbackChannel<IAc_AccessControlServiceCallback>();
            }
            return config;
        }

        /// <summary>
        /// The tenant's time zone and the current time there ("yyyy-MM-dd HH:mm:ss").
        /// </summary>
        public string[] GetServerTimeBytimeZone(int TenantId, int MachineId)
        {
            string timezone = NORROFEN.TimeZoneConverter.GetTenantTimeZone(TenantId);
            return new string[] { timezone, NORROFEN.TimeZoneConverter.GetCurrentTimeByTimeZone(timezone).ToString("yyyy-MM-dd HH:mm:ss") };
        }

        /// <summary>
        /// Address and name of the server host.
        /// </summary>
        public DataTable Get_IP_Host()
        {
            DataTable dt = new DataTable("IP_Host");
            dt.Columns.Add("ipaddress");
            dt.Columns.Add("Hostname");
            string hostname = Dns.GetHostName();
            // Only an IPv4 address is reported. When the host has none, address is null and
            // Convert.ToString gives "".
            IPAddress address = Dns.GetHostAddresses(hostname).FirstOrDefault(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
            dt.Rows.Add(Convert.ToString(address), hostname);
            return dt;
        }

        /// <summary>
        /// Sends the kiosk's mail; returns "" when sent, else the error.
        /// </summary>
        public string sendMessage(WPFEmailer emailobj)
        {
            try
            {
                SendMail(emailobj.ToAddress, emailobj.Subject, emailobj.Body);
                return string.Empty;
            }
            catch (Exception ex)
            {
                // Callers test for "" to know the mail went out; the exception itself never
                // reaches the kiosk.
                return ex.Message;
            }
        }

        /// <summary>
        /// Members of the tenant whose name, mobile number or enrollment key (SearchBy) matches SearchValue.
        /// </summary>
        public List<MemberCommon> GetMemberSearchResult(int TenantId, string SearchBy, string SearchValue)
        {
            MySqlParameter[] param = { new MySqlParameter("@TenantId", TenantId), new MySqlParameter("@SearchBy", SearchBy), new MySqlParameter("@SearchValue", SearchValue) };
            return ReadList<MemberCommon>(AccessControlSQL.Ac_GetMemberSearchResult(param));
        }

        /// <summary>
        /// Mails the club the access denials of its members; returns "" when sent, else the error.
        /// </summary>
        public string IntimateAccessDeniedReasonToMember(List<InstantIntimationSent> instantIntimationSent)
        {
            try
            {
                // The first failing mail ends the loop: the mails for earlier items are already
                // sent, and only the error text comes back. A null list also lands in the catch,
                // and its message is returned.
                foreach (InstantIntimationSent item in instantIntimationSent)
                {
                    SendMail(ConfigurationManager.AppSettings["MailTo"], "Access denied to member " + item.MemberID,
                        "Member " + item.MemberID + " " + item.MemberName + " of tenant " + item.TenantID + " was denied access on " + item.SyncDate + ": " + item.DeniedReason);
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        private static void SendMail(string to, string subject, string body)
        {
            // The client is disposed after each mail, so every call opens its own SMTP connection.
            using (SmtpClient smtp = new SmtpClient(ConfigurationManager.AppSettings["SmtpHost"], Convert.ToInt32(ConfigurationManager.AppSettings["SmtpPort"])))
            {
                smtp.Send(new MailMessage(ConfigurationManager.AppSettings["MailFrom"], to, subject, body));
            }
        }

        #endregion

        #region Reads from the server

        /// <summary>
        /// Like every read below that checks the machine, a refused machine gets null rather than
        /// an empty list.
        /// </summary>
        public Ac_Sync Ac_Sync_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string TableName)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            MySqlParameter[] param = { new MySqlParameter("@TenantId", Tenantid), new MySqlParameter("@MachineId", MachineId), new MySqlParameter("@TableName", TableName) };
            // Null also when the server has no sync record for this machine and table.
            return ReadList<Ac_Sync>(AccessControlSQL.Ac_Sync_GetLastSyncInfo(param)).FirstOrDefault();
        }

        public List<Ac_AccessVerification> Ac_AccessVerification_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<Ac_AccessVerification>(AccessControlSQL.AC_AccessVerificationCustomer_GetAll_Sync(KeyParams(Tenantid, MachineId, MemberEnrollmentKey)));
        }

        public List<Ac_AccessVerification> Ac_AccessVerification_ReadFromServer_withOtherClub(int Tenantid, int OtherClubTenantId, int MachineId, string MachineKey, string MemberEnrollmentKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            // The machine is checked against its own tenant, while the rows come from the other
            // club's tenant.
            return ReadList<Ac_AccessVerification>(AccessControlSQL.AC_AccessVerificationCustomer_GetAll_Sync(KeyParams(OtherClubTenantId, MachineId, MemberEnrollmentKey)));
        }

        public List<Ac_AccessVerification> Ac_AccessVerification_ReadFromServer_Batchwise(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey, long EventID)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<Ac_AccessVerification>(AccessControlSQL.AC_AccessVerificationCustomer_GetAll_Sync_Batchwise(KeyParams(Tenantid, MachineId, MemberEnrollmentKey, EventID)));
        }

        public int AccessVerificationCustomerCount_ReadFromServer(int Tenantid, int MachineId, string MemberEnrollmentKey, long EventID)
        {
            return ReadCount(AccessControlSQL.LatestAccessVerificationCustomer_GetCount_Sync(KeyParams(Tenantid, MachineId, MemberEnrollmentKey, EventID)));
        }

        public List<MemberProduct_Freeze> Ac_MemberProduct_Freeze_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<MemberProduct_Freeze>(AccessControlSQL.AC_MemberProduct_Freeze_GetAll_Sync(KeyParams(Tenantid, MachineId, MemberEnrollmentKey)));
        }

        public List<Ac_MemberEnrollment> Ac_MemberEnrollment_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<Ac_MemberEnrollment>(AccessControlSQL.Ac_MemberEnrollment_GetAll_Sync(KeyParams(Tenantid, MachineId, MemberEnrollmentKey)));
        }

        public List<Ac_MemberEnrollment> Ac_MemberEnrollment_ReadFromServer_withOtherClub(int Tenantid, int OtherClubTenantId, int MachineId, string MachineKey, string MemberEnrollmentKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            // As with access verification, the machine is checked against its own tenant and the
            // enrollments are read for OtherClubTenantId.
            return ReadList<Ac_MemberEnrollment>(AccessControlSQL.Ac_MemberEnrollment_GetAll_Sync(KeyParams(OtherClubTenantId, MachineId, MemberEnrollmentKey)));
        }

        public List<Ac_MemberEnrollment> Ac_MemberEnrollment_ReadFromServer_Batchwise(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey, long EventID)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<Ac_MemberEnrollment>(AccessControlSQL.Ac_MemberEnrollment_GetAll_Sync_Batchwise(KeyParams(Tenantid, MachineId, MemberEnrollmentKey, EventID)));
        }

        public int MemberEnrollmentCount_ReadFromServer(int Tenantid, int MachineId, string MemberEnrollmentKey, long EventID)
        {
            return ReadCount(AccessControlSQL.LatestMemberEnrollment_GetCount_Sync(KeyParams(Tenantid, MachineId, MemberEnrollmentKey, EventID)));
        }

        public List<Ac_LiveMemberData> Ac_LiveMemberData_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey, long EventID)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<Ac_LiveMemberData>(AccessControlSQL.Ac_MemberAccessData_Sync(KeyParams(Tenantid, MachineId, MemberEnrollmentKey, EventID)));
        }

        public List<Ac_MemberTimeStamp> Ac_MemberTimeStamp_ReadFromServer(int Tenantid, int MachineId, string MachineKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<Ac_MemberTimeStamp>(AccessControlSQL.Ac_MemberTimeStamp_GetAll_Sync(MachineParams(Tenantid, MachineId)));
        }

        public List<Ac_UserTimeStamp> Ac_UserTimeStamp_ReadFromServer(int Tenantid, int MachineId, string MachineKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<Ac_UserTimeStamp>(AccessControlSQL.Ac_UserTimeStamp_GetAll_Sync(MachineParams(Tenantid, MachineId)));
        }

        public List<Ac_AuthMachineTenantConfig> Ac_AuthMachineTenantConfig_ReadFromServer(int Tenantid, int MachineId, string MachineKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            MySqlParameter[] param = { new MySqlParameter("@TenantId", Tenantid), new MySqlParameter("@MachineKey", MachineKey) };
            return ReadList<Ac_AuthMachineTenantConfig>(AccessControlSQL.AC_AuthMachineTenantConfig_GetAll_Sync(param));
        }

        public List<CountryMaster> CountryMaster_ReadFromServer(int Tenantid, int MachineId, string MachineKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<CountryMaster>(AccessControlSQL.CountryMaster_GetAll_Sync(MachineParams(Tenantid, MachineId)));
        }

        public List<StateMaster> StateMaster_ReadFromServer(int Tenantid, int MachineId, string MachineKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<StateMaster>(AccessControlSQL.StateMaster_GetAll_Sync(MachineParams(Tenantid, MachineId)));
        }

        public List<CityMaster> CityMaster_ReadFromServer(int Tenantid, int MachineId, string MachineKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<CityMaster>(AccessControlSQL.CityMaster_GetAll_Sync(MachineParams(Tenantid, MachineId)));
        }

        public List<AC_ReciprocityTenantGroup> Ac_ReciprocityTenantGroup_ReadFromServer(int Tenantid, int MachineId, string MachineKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<AC_ReciprocityTenantGroup>(AccessControlSQL.ReciprocityTenantGroup_GetByTenantId(new MySqlParameter[] { new MySqlParameter("@TenantId", Tenantid) }));
        }

        public List<Schedule> Schedule_ReadFromServer(int Tenantid, int MachineId, string MachineKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<Schedule>(AccessControlSQL.Schedule_GetAll_Sync(MachineParams(Tenantid, MachineId)));
        }

        public List<ScheduleXref_Members> ScheduleXref_Members_ReadFromServer(int Tenantid, int MachineId, string MachineKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<ScheduleXref_Members>(AccessControlSQL.ScheduleXref_Members_GetAll_Sync(MachineParams(Tenantid, MachineId)));
        }

        public List<ScheduleXref_Users> ScheduleXref_Users_ReadFromServer(int Tenantid, int MachineId, string MachineKey1)
        {
            if (!ValidateMachine(Tenantid, MachineKey1)) return null;
            return ReadList<ScheduleXref_Users>(AccessControlSQL.ScheduleXref_Users_GetAll_Sync(MachineParams(Tenantid, MachineId)));
        }

        public List<AC_Users> Ac_Users_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string Enrollmentkey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<AC_Users>(AccessControlSQL.Ac_Users_GetAll_Sync(KeyParams(Tenantid, MachineId, Enrollmentkey)));
        }

        public List<ShiftMaster> ShiftMaster_ReadFromServer(int Tenantid, int MachineId, string MachineKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<ShiftMaster>(AccessControlSQL.ShiftMaster_GetAll_Sync(MachineParams(Tenantid, MachineId)));
        }

        public List<Schedule_Purpose> Schedule_Purpose_ReadFromServer(int Tenantid, int MachineId, string MachineKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<Schedule_Purpose>(AccessControlSQL.Schedule_Purpose_GetAll_Sync(MachineParams(Tenantid, MachineId)));
        }

        public List<Schedule_Room> Schedule_Room_ReadFromServer(int Tenantid, int MachineId, string MachineKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<Schedule_Room>(AccessControlSQL.Schedule_Room_GetAll_Sync(MachineParams(Tenantid, MachineId)));
        }

        public List<Schedule_Users> Schedule_Users_ReadFromServer(int Tenantid, int MachineId, string MachineKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<Schedule_Users>(AccessControlSQL.Schedule_Users_GetAll_Sync(MachineParams(Tenantid, MachineId)));
        }

        public List<Ac_UserShift> Ac_UserShift_ReadFromServer(int Tenantid, int MachineId, string MachineKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<Ac_UserShift>(AccessControlSQL.Ac_UserShift_GetAll_Sync(MachineParams(Tenantid, MachineId)));
        }

        public List<Ac_UserShiftTimeStamp> Ac_UserShiftTimeStamp_ReadFromServer(int Tenantid, int MachineId, string MachineKey)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            return ReadList<Ac_UserShiftTimeStamp>(AccessControlSQL.Ac_UserShiftTimeStamp_GetAll_Sync(MachineParams(Tenantid, MachineId)));
        }

        private static MySqlParameter[] MachineParams(int TenantId, int MachineId)
        {
            return new MySqlParameter[] { new MySqlParameter("@TenantId", TenantId), new MySqlParameter("@MachineId", MachineId) };
        }

        private static MySqlParameter[] KeyParams(int TenantId, int MachineId, string MemberEnrollmentKey)
        {
            return new MySqlParameter[] { new MySqlParameter("@TenantId", TenantId), new MySqlParameter("@MachineId", MachineId), new MySqlParameter("@MemberEnrollmentKey", MemberEnrollmentKey) };
        }

        private static MySqlParameter[] KeyParams(int TenantId, int MachineId, string MemberEnrollmentKey, long EventID)
        {
            // @EventID is appended after the three key parameters, giving the batchwise and count
            // queries the same first parameters as the plain reads.
            return KeyParams(TenantId, MachineId, MemberEnrollmentKey).Concat(new MySqlParameter[] { new MySqlParameter("@EventID", EventID) }).ToArray();
        }

        /// <summary>
        /// One object per row; each column fills the data member of the same name (a NULL text as "",
        /// as Convert.ToString reads it; the kiosk's writers call string methods on these). Closes the reader.
        /// </summary>
        private static List<T> ReadList<T>(MySqlDataReader dr) where T : new()
        {
            List<T> list = new List<T>();
            // The reader is disposed on every exit, including a conversion that throws partway
            // through the rows.
            using (dr)
            {
                while (dr.Read())
                {
                    T item = new T();
                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        // IgnoreCase lets a column "tenantid" fill TenantId. Two properties of T
                        // that differ only by case would make GetProperty throw an
                        // AmbiguousMatchException.
                        PropertyInfo property = typeof(T).GetProperty(dr.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                        // Skips columns with no matching property and properties that are not data
                        // members. It also skips NULLs for non-string properties: turning "" into
                        // an int or DateTime would throw a FormatException, so those keep their
                        // default.
                        if (property == null || (dr.IsDBNull(i) && property.PropertyType != typeof(string)) || !property.IsDefined(typeof(DataMemberAttribute), false)) continue;
                        object value = dr.IsDBNull(i) ? "" : dr.GetValue(i);
                        // Convert.ChangeType cannot target Nullable<T>, so an int? property is
                        // converted as int and then boxed back on SetValue.
                        Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                        // Values already of the property's type are set as they are. Others are
                        // converted, for example a BIGINT 42 read as Int64 into an int property
                        // becomes 42. A value beyond the int range throws an OverflowException and
                        // stops the whole read.
                        property.SetValue(item, type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type));
                    }
                    list.Add(item);
                }
            }
            return list;
        }

        private static int ReadCount(MySqlDataReader dr)
        {
            using (dr)
            {
                // Reads the first column of the first row; a query with no rows counts as 0.
                return dr.Read() ? Convert.ToInt32(dr[0]) : 0;
            }
        }

        #endregion

        #region Writes from the kiosks

        public int Ac_MemberEnrollment_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Ac_MemberEnrollment> oData)
        {
            // The MachineId argument is not passed on to the merge; the rows themselves carry what
            // the merge needs.
            return Merge(TenantId, MachineKey, oData, (dt, tran) => AccessControlSQL.Ac_MemberEnrollment_Merge(dt, tran.Connection, tran));
        }

        public int Ac_AccessVerification_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Ac_AccessVerification> oData)
        {
            return Merge(TenantId, MachineKey, oData, (dt, tran) => AccessControlSQL.Ac_MemberProductInfo_Update(dt, tran.Connection, tran));
        }

        public int Ac_MemberProduct_Freeze_WritetoServer(int TenantId, int MachineId, string MachineKey, List<MemberProduct_Freeze> oList)
        {
            return Merge(TenantId, MachineKey, oList, (dt, tran) => AccessControlSQL.Ac_MemberProduct_Freeze_Update(dt, tran.Connection, tran));
        }

        public int Ac_MemberTimeStamp_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Ac_MemberTimeStamp> oData)
        {
            return Merge(TenantId, MachineKey, oData, (dt, tran) => AccessControlSQL.Ac_MemberTimeStamp_Merge(dt, tran.Connection, tran));
        }

        public int Ac_UserTimeStamp_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Ac_UserTimeStamp> oData)
        {
            return Merge(TenantId, MachineKey, oData, (dt, tran) => AccessControlSQL.Ac_UserTimeStamp_Merge(dt, tran.Connection, tran));
        }

        public int ScheduleXref_Members_WritetoServer(int TenantId, int MachineId, string MachineKey, List<ScheduleXref_Members> oData)
        {
            return Merge(TenantId, MachineKey, oData, (dt, tran) => AccessControlSQL.Ac_SchedulXref_Members_Merge(dt, tran.Connection, tran));
        }

        public int ScheduleXref_Users_WritetoServer(int TenantId, int MachineId, string MachineKey, List<ScheduleXref_Users> oData)
        {
            return Merge(TenantId, MachineKey, oData, (dt, tran) => AccessControlSQL.ScheduleXref_Users_Merge(dt, tran.Connection, tran));
        }

        /// <summary>
        /// Stores schedules booked while the kiosk was offline, with their staff and member links, in one
        /// transaction; returns the number of schedules merged as text.
        /// </summary>
        public string Schedule_Offline_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Schedule> objSchedule, List<ScheduleXref_Users> objScheduleXref_Users, List<ScheduleXref_Members> objScheduleXref_Members)
        {
            int result = 0;
            if (ValidateMachine(TenantId, MachineKey))
            {
                MySqlTransaction tran = DataProvider.GetTransaction();
                try
                {
                    // The schedules are merged first, then their staff and member links, all in
                    // one transaction. A failure in any of the three rolls back all of them. Only
                    // the schedule count is returned.
                    result = AccessControlSQL.Ac_Schedule_Offline_Merge(ToDataTable(objSchedule), tran.Connection, tran);
                    AccessControlSQL.Ac_ScheduleXref_Users_Offline_Merge(ToDataTable(objScheduleXref_Users), tran.Connection, tran);
                    AccessControlSQL.Ac_ScheduleXref_Members_Offline_Merge(ToDataTable(objScheduleXref_Members), tran.Connection, tran);
                    tran.Commit();
                }
                catch (Exception)
                {
                    tran.Rollback();
                    throw;
                }
            }
            // A refused machine gets "0", the same text as a merge that touched no rows.
            return Convert.ToString(result);
        }

        public DateTime? Ac_UpdateProductFreezingMembership(int Tenantid, int MemberId, string MachineKey, int MemberProductInfoId, DateTime ServerDateTime)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return null;
            MySqlParameter[] param = { new MySqlParameter("@TenantId", Tenantid), new MySqlParameter("@MemberId", MemberId), new MySqlParameter("@MemberProductInfoId", MemberProductInfoId), new MySqlParameter("@ServerDateTime", ServerDateTime) };
            // Runs on a plain connection without a transaction; the returned date comes straight
            // from the data layer call.
            return AccessControlSQL.Ac_UpdateProductFreezingMembership(DataProvider.GetConnection(), param);
        }

        public int Ac_UpdateFutureinactiveMembership(int Tenantid, string MachineKey, int MemberId, int MemberProductInfoId, DateTime ValidFrom, DateTime ValidTo)
        {
            if (!ValidateMachine(Tenantid, MachineKey)) return 0;
            MySqlParameter[] param = { new MySqlParameter("@TenantId", Tenantid), new MySqlParameter("@MemberId", MemberId), new MySqlParameter("@MemberProductInfoId", MemberProductInfoId), new MySqlParameter("@ValidFrom", ValidFrom), new MySqlParameter("@ValidTo", ValidTo) };
            return AccessControlSQL.Ac_UpdateFutureinactiveMembership(DataProvider.GetConnection(), param);
        }

        /// <summary>
        /// Validates the machine, then merges the rows (sent as JSON) in one transaction; 0 when the
        /// machine is refused.
        /// </summary>
        private int Merge<T>(int TenantId, string MachineKey, List<T> oData, Func<DataTable, MySqlTransaction, int> merge)
        {
            int result = 0;
            if (ValidateMachine(TenantId, MachineKey))
            {
                // The rows are converted before the transaction opens, so a conversion failure
                // never leaves a transaction behind.
                DataTable dt = ToDataTable(oData);
                MySqlTransaction tran = DataProvider.GetTransaction();
                try
                {
                    result = merge(dt, tran);
                    // Commit only after the merge returned; any exception rolls back everything
                    // the merge wrote.
                    tran.Commit();
                }
                catch (Exception)
                {
                    tran.Rollback();
                    // Bare throw keeps the original stack trace for the WCF fault.
                    throw;
                }
            }
            return result;
        }

        /// <summary>
        /// One column per data member of T (dates as "yyyy-MM-dd HH:mm:ss"), one row per item.
        /// </summary>
        private static DataTable ToDataTable<T>(List<T> oData)
        {
            DataTable dt = new DataTable();
            // Only data members are columns. Arrays are left out except byte[], which a DataTable
            // column can hold as a single value.
            PropertyInfo[] properties = typeof(T).GetProperties().Where(p => p.IsDefined(typeof(DataMemberAttribute), false) && (!p.PropertyType.IsArray || p.PropertyType == typeof(byte[]))).ToArray();
            foreach (PropertyInfo property in properties)
            {
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                // DataColumn does not accept Nullable<T>, so the underlying type is used. DateTime
                // columns are typed string because their values are stored as formatted text.
                dt.Columns.Add(property.Name, type == typeof(DateTime) ? typeof(string) : type);
            }
            // A null list gives a table with the columns and no rows.
            foreach (T item in oData ?? new List<T>())
            {
                DataRow row = dt.NewRow();
                foreach (PropertyInfo property in properties)
                {
                    object value = property.GetValue(item);
                    // A DateTime? that holds a value boxes as DateTime, so it is formatted too. A
                    // null becomes DBNull, since the row stores missing values that way.
                    row[property.Name] = value is DateTime ? Common.Helper.ToDateTime(value) : (value ?? DBNull.Value);
                }
                dt.Rows.Add(row);
            }
            return dt;
        }

        #endregion

        #region Push to the connected kiosks

        /// <summary>
        /// Tells the kiosks related to the raising machine that members, products and time stamps changed
        /// (the raiser too when SendToEventRaisor).
        /// </summary>
        public void SendDatatoAllRelatedMachines(Ac_AuthMachineTenantConfig MachineConfig, bool SendToEventRaisor)
        {
            MySqlParameter[] param = { new MySqlParameter("@TenantId", MachineConfig.TenantId), new MySqlParameter("@MachineId", MachineConfig.MachineId) };
            foreach (Ac_AuthMachineTenantConfig machine in ReadList<Ac_AuthMachineTenantConfig>(AccessControlSQL.Ac_AuthMachineTenantConfig_GetRelatedMachines(param)))
            {
                // The raiser is recognised by machine key, so a related row with the raiser's key
                // is skipped too.
                if (!SendToEventRaisor && machine.MachineKey == MachineConfig.MachineKey) continue;
                Push(machine, cb =>
                {
                    // The connection status is sent before the refresh requests, so the kiosk
                    // knows of the raiser before it reloads.
                    cb.UpdateMachineConnectedStatus(MachineConfig);
                    cb.Receive_MemberEnrollmentFromServer(string.Empty, machine, null);
                    cb.Receive_AccessVerificationFromServer(string.Empty, machine, null);
                    cb.Receive_MemberTimeStampFromServer(string.Empty, machine, null);
                });
            }
        }

        /// <summary>
        /// Tells the kiosks whose staff users changed to take the users and schedules down.
        /// </summary>
        public void SendDatatoAllRelatedMachines_ByUser()
        {
            foreach (Ac_AuthMachineTenantConfig machine in ReadList<Ac_AuthMachineTenantConfig>(AccessControlSQL.Ac_AuthMachineTenantConfig_UsersRelatedMachines()))
            {
                Push(machine, cb =>
                {
                    cb.Receive_UserFromServer(string.Empty, machine, null);
                    cb.Receive_ScheduleFromServer(string.Empty, machine, null);
                });
            }
        }

        public void Send_MemberTimeStampFromServer(List<Ac_AuthMachineTenantConfig> MachineConfig, List<Ac_MemberTimeStamp> MemberTimeStamp)
        {
            MachineConfig.ForEach(machine => Push(machine, cb => cb.Receive_MemberTimeStampFromServer(string.Empty, machine, MemberTimeStamp)));
        }

        public void Send_MemberEnrollmentFromServer(List<Ac_AuthMachineTenantConfig> MachineConfig, List<Ac_MemberEnrollment> MemberEnrollment)
        {
            MachineConfig.ForEach(machine => Push(machine, cb => cb.Receive_MemberEnrollmentFromServer(string.Empty, machine, MemberEnrollment)));
        }

        public void Send_AccessVerificationFromServer(List<Ac_AuthMachineTenantConfig> MachineConfig, List<Ac_AccessVerification> AccessVerification)
        {
            MachineConfig.ForEach(machine => Push(machine, cb => cb.Receive_AccessVerificationFromServer(string.Empty, machine, AccessVerification)));
        }

        public void Send_MachineConfigFromServer(List<Ac_AuthMachineTenantConfig> MachineConfig)
        {
            MachineConfig.ForEach(machine => Push(machine, cb => cb.Receive_MachineDetailsFromServer(string.Empty, machine)));
        }

        public void Send_ScheduleFromServer(List<Ac_AuthMachineTenantConfig> MachineConfig, List<Schedule> Schedule)
        {
            MachineConfig.ForEach(machine => Push(machine, cb => cb.Receive_ScheduleFromServer(string.Empty, machine, Schedule)));
        }

        public void Send_ScheduleXref_MembersFromServer(List<Ac_AuthMachineTenantConfig> MachineConfig, List<ScheduleXref_Members> Xref_Members)
        {
            MachineConfig.ForEach(machine => Push(machine, cb => cb.Receive_ScheduleFromServer(string.Empty, machine, null)));
        }

        public void Send_ScheduleXref_UsersFromServer(List<Ac_AuthMachineTenantConfig> MachineConfig, List<ScheduleXref_Users> Xref_Users)
        {
            MachineConfig.ForEach(machine => Push(machine, cb => cb.Receive_ScheduleFromServer(string.Empty, machine, null)));
        }

        public void Send_AC_UsersFromServer(List<Ac_AuthMachineTenantConfig> MachineConfig, List<AC_Users> Users)
        {
            MachineConfig.ForEach(machine => Push(machine, cb => cb.Receive_UserFromServer(string.Empty, machine, Users)));
        }

        /// <summary>
        /// Calls the machine's callback channel when the machine is connected; a closed channel is
        /// forgotten.
        /// </summary>
        private static void Push(Ac_AuthMachineTenantConfig machine, Action<IAc_AccessControlServiceCallback> send)
        {
            IAc_AccessControlServiceCallback callback;
            // ConcurrentDictionary throws ArgumentNullException on a null key, so a config without
            // a key is treated as not connected.
            if (machine.MachineKey == null || !ConnectedMachines.TryGetValue(machine.MachineKey, out callback)) return;
            // A Faulted or Closed channel cannot be called again; dropping it leaves the key free
            // for the next ConnectMachine of that kiosk.
            if (((ICommunicationObject)callback).State != CommunicationState.Opened)
            {
                ConnectedMachines.TryRemove(machine.MachineKey, out callback);
                return;
            }
            // Exceptions from the callback are not caught here; they reach the Send method's
            // caller and end its loop over the remaining machines.
            send(callback);
        }

        #endregion
    }
}
