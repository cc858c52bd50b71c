/*
 * Turns the schedule object's properties into MySQL parameter arrays and passes them to
 * ScheduleDAL to read schedules, purposes and history dates and to insert a schedule. The read
 * methods return the open MySqlDataReader to the caller. On an exception they log through
 * FFErrorLog and return null. Schedule_History_GetDates_ToJSON serializes the rows instead of
 * returning the reader. validateappointmentwithandsessionowner reports problems through a ref
 * string rather than by throwing. CheckBaseMembership and Schedule_Insert work through the shared
 * tran field, so they join whatever transaction the object already holds.
 */
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Caching;
using System.Collections.Concurrent;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using AldeRix.QuavoLin.Helper;

using Newtonsoft.Json;

namespace AldeRix.QuavoLin
{
    public partial class ScheduleBLL : Schedule
    {
        /// <summary>
        /// Parameters shared by Schedule_GetSchedule and Schedule_GetSchedule_List. Each Multi…
        /// string that is null or empty becomes DBNull, which leaves that filter unset. StartDate
        /// and EndDate must both have values, because .Value throws InvalidOperationException on an
        /// empty nullable. Both dates and CurrentDate pass through Common.ToDateTime first.
        /// </summary>
        private MySqlParameter[] Schedule_GetSchedule_Param()
        {
            MySqlParameter[] sqlParams ={
                                       new MySqlParameter("@MultiUserId",string.IsNullOrEmpty(MultiUserId)?(object)DBNull.Value:MultiUserId),
                                        new MySqlParameter("@MultiMemberId",string.IsNullOrEmpty(MultiMemberId)?(object)DBNull.Value:MultiMemberId),
                                       new MySqlParameter("@IsSchedule",(IsSchedule==true?1:0)),
                                      new MySqlParameter("@StartDate",Common.ToDateTime(StartDate.Value.DateTime)),
                                        new MySqlParameter("@EndDate",Common.ToDateTime(EndDate.Value.DateTime)),
                                        new MySqlParameter("@MultiPurposeId",string.IsNullOrEmpty(MultiPurposeId)?(object)DBNull.Value:MultiPurposeId),
                                        new MySqlParameter("@MultiTenantId",string.IsNullOrEmpty(MultiTenantId)?(object)DBNull.Value:MultiTenantId),
                                         new MySqlParameter("@MultiStatusId",string.IsNullOrEmpty(MultiStatusId)?(object)DBNull.Value:MultiStatusId),
                                      new MySqlParameter("@CurrentDate",Common.ToDateTime(CurrentDate.DateTime)),
                                      new MySqlParameter("@NoofRecords",NoofRecords==null?(object)DBNull.Value:NoofRecords)
                                        };

            return sqlParams;
        }
        private MySqlParameter[] Schedule_GetSchedule_Param_New()
        {
            MySqlParameter[] sqlParams ={
                                       new MySqlParameter("@MultiUserId",string.IsNullOrEmpty(MultiUserId)?(object)DBNull.Value:MultiUserId),
                                        new MySqlParameter("@MultiMemberId",string.IsNullOrEmpty(MultiMemberId)?(object)DBNull.Value:MultiMemberId),
                                       new MySqlParameter("@IsSchedule",(IsSchedule==true?1:0)),
                                      new MySqlParameter("@StartDate",StartDate.Value.DateTime),
                                        new MySqlParameter("@EndDate",EndDate.Value.DateTime),
                                        new MySqlParameter("@MultiPurposeId",string.IsNullOrEmpty(MultiPurposeId)?(object)DBNull.Value:MultiPurposeId),
                                        new MySqlParameter("@MultiTenantId",string.IsNullOrEmpty(MultiTenantId)?(object)DBNull.Value:MultiTenantId),
                                         new MySqlParameter("@MultiStatusId",string.IsNullOrEmpty(MultiStatusId)?(object)DBNull.Value:MultiStatusId),
                                      new MySqlParameter("@CurrentDate",CurrentDate.DateTime),
                                      new MySqlParameter("@NoofRecords",NoofRecords==null?(object)DBNull.Value:NoofRecords),
                                        new MySqlParameter("@MultiRoomId",string.IsNullOrEmpty(MultiRoom)?(object)DBNull.Value:MultiRoom)
                                        };

            return sqlParams;
        }
        /// <summary>
        /// The single parameter is XREF_ScheduleId, so it must be set before
        /// Schedule_History_GetDates or Schedule_History_GetDates_ToJSON is called.
        /// </summary>
        private MySqlParameter[] Schedule_History_GetDates_Param()
        {
            MySqlParameter[] sqlParams ={                                                                 
                                      new MySqlParameter("@ScheduleId",XREF_ScheduleId)
                                        };

            return sqlParams;
        }
        /// <summary>
        /// Parameter set keyed by the logged-in user, the company and the tenant. All three values
        /// are passed as they are, with no DBNull mapping.
        /// </summary>
        private MySqlParameter[] Schedule_CanCreate_backdated_Appointments()
        {
            MySqlParameter[] sqlParams ={                                                                 
                                      new MySqlParameter("@userId",LoggedInUser),
                                        new MySqlParameter("@companyId",CompanyId),
                                        new MySqlParameter("@tenantid",TenantId)
                                        };

            return sqlParams;
        }
        /// <summary>
        /// Parameter set keyed by the logged-in user and the tenant, with no DBNull mapping.
        /// </summary>
        private MySqlParameter[] GetUserDetails_WithAccessTemplatesRights_ByTenantId_Param()
        {
            MySqlParameter[] sqlParams ={                                                                 
                                      new MySqlParameter("@userId",LoggedInUser),
                                        new MySqlParameter("@tenantid",TenantId)
                                        };

            return sqlParams;
        }


        /// <summary>
        /// The returned reader stays open and belongs to the caller, who must close it. If the DAL
        /// call throws, the exception is logged and null is returned, so callers must check for
        /// null before reading.
        /// </summary>
        public MySqlDataReader Schedule_Purpose_GetByCompanyId()
        {
            MySqlDataReader rdr = null;
            try
            {
                rdr = ScheduleDAL.Schedule_Purpose_GetByCompanyId(Schedule_Purpose_GetByCompanyId_Param());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return rdr;

        }

        /// <summary>
        /// Same contract as Schedule_Purpose_GetByCompanyId: an open reader on success, null after
        /// a logged failure. Only the parameter builder and the DAL method differ.
        /// </summary>
        public MySqlDataReader Schedule_Purpose_GetByTenantId()
        {
            MySqlDataReader rdr = null;
            try
            {
                rdr = ScheduleDAL.Schedule_Purpose_GetByTenantId(Schedule_Purpose_GetByTenantId_Param());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return rdr;

        }
        /// <summary>
        /// Returns the raw history-date rows as an open reader, or null after a logged failure.
        /// Schedule_History_GetDates_ToJSON runs the same query but serializes the rows itself.
        /// </summary>
        public MySqlDataReader Schedule_History_GetDates()
        {
            MySqlDataReader rdr = null;
            try
            {
                rdr = ScheduleDAL.Schedule_History_GetDates(Schedule_History_GetDates_Param());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return rdr;

        }
        /// <summary>
        /// Reads the base-membership rows for one member and schedule. The return value tells
        /// whether a member product exists, and the ref flag is raised when any base product type
        /// applies.
        /// </summary>
        private bool CheckBaseMembership(int MemberId, long XREF_ScheduleId, ref bool BaseProductType)
        {
            bool MemberExists = true;
            bool BaseProductType1 = true;
            bool BaseProductType2 = true;
            bool BaseProductType3 = true;
            // When a transaction is open, the read runs inside it, so it can see rows the same
            // transaction has already written but not yet committed.
            using (MySqlDataReader rdr = (tran != null) ? ScheduleDAL.Schedule_BaseMembership_GetAll(XREF_ScheduleId, MemberId, tran) : ScheduleDAL.Schedule_BaseMembership_GetAll(XREF_ScheduleId, MemberId))
            {
                if (rdr.HasRows)
                {
                    // Each row overwrites all four flags, so only the last row decides. For
                    // example, a last row with MemberProductInfoid 0 and types 0, 0, 1 returns
                    // false and sets BaseProductType to true.
                    while (rdr.Read())
                    {

                        MemberExists = (Convert.ToInt32(rdr["MemberProductInfoid"]) == 0 ? false : true);
                        BaseProductType1 = (Convert.ToInt32(rdr["BaseProductType1"]) == 0 ? false : true);
                        BaseProductType2 = (Convert.ToInt32(rdr["BaseProductType2"]) == 0 ? false : true);
                        BaseProductType3 = (Convert.ToInt32(rdr["BaseProductType3"]) == 0 ? false : true);
                    }
                }
            }
            // The ref argument is only ever set to true here and never cleared, so a caller's true
            // value survives. With no rows, all three flags keep their initial true value, so the
            // argument becomes true and the method returns true.
            if ((BaseProductType1 || BaseProductType2) || BaseProductType3) { BaseProductType = true; }
            return MemberExists;
        }
        /// <summary>
        /// Returns a JSON array of the history dates for XREF_ScheduleId. If anything throws, the
        /// exception is logged and an empty string is returned.
        /// </summary>
        public string Schedule_History_GetDates_ToJSON()
        {
            string ToJSON = string.Empty;
            MySqlDataReader rdr = null;
            try
            {
                rdr = ScheduleDAL.Schedule_History_GetDates(Schedule_History_GetDates_Param());
                // A NULL UpdatedDate column gives a null UpdatedDate and an empty UpdatedDateHtml.
                // UpdatedDateHtml uses the invariant culture,
                // for example "Mon 05 Feb 2024 03:30 PM", so output does not depend on the server
                // locale.
                var blank2 = from row in rdr.Cast<DbDataRecord>() select new { ScheduleId = (long)row["ScheduleId"],XREF_ScheduleId = (long)row["Xref_ScheduleId"], HistoryId = (long)row["HistoryId"], UpdatedDate = row["UpdatedDate"].Equals(DBNull.Value) ? (DateTime?)null : (DateTime)row["UpdatedDate"], UpdatedDateHtml = row["UpdatedDate"].Equals(DBNull.Value) ? "" : ((DateTime)row["UpdatedDate"]).ToString("ddd dd MMM yyyy hh:mm tt", CultureInfo.InvariantCulture) };
                // The LINQ query is deferred, so the reader is actually walked here during
                // serialization. That is why the reader can only be closed after this call.
                ToJSON = JSONHelper.AnonymousObject_toJson(blank2);
                rdr.Close();
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return ToJSON;
        }

        /// <summary>
        /// Open reader over the schedule query built from Schedule_GetSchedule_Param, or null after
        /// a logged failure. The caller closes it.
        /// </summary>
        public MySqlDataReader Schedule_GetSchedule()
        {
            MySqlDataReader rdr = null;
            try
            {
                rdr = ScheduleDAL.Schedule_GetSchedule(Schedule_GetSchedule_Param());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return rdr;

        }

        /// <summary>
        /// Same contract as Schedule_GetSchedule, but it uses the new DAL query and the room-aware
        /// parameter set.
        /// </summary>
        public MySqlDataReader Schedule_GetSchedule_New()
        {
            MySqlDataReader rdr = null;
            try
            {
                rdr = ScheduleDAL.Schedule_GetSchedule_New(Schedule_GetSchedule_Param_New());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return rdr;

        }



        /// <summary>
        /// Uses exactly the same parameters as Schedule_GetSchedule but calls the list variant of
        /// the DAL query.
        /// </summary>
        public MySqlDataReader Schedule_GetSchedule_List()
        {
            MySqlDataReader rdr = null;
            try
            {
                rdr = ScheduleDAL.Schedule_GetSchedule_List(Schedule_GetSchedule_Param());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return rdr;

        }

        /// <summary>
        /// Leaves errormessage untouched when no rule is broken, so callers should pass an empty
        /// string and test it afterwards. Exceptions are caught, and their message is placed in
        /// errormessage instead of being thrown.
        /// </summary>
        public void validateappointmentwithandsessionowner(ref string errormessage)
        {

            try
            {
                
                DataTable dt = new System.Data.DataTable();
                // The session-owner table drives every check below. An empty table is treated as
                // the member having no valid membership.
                dt = dtgetsessionownerBLL();
                if (dt.Rows.Count > 0)
                {
                    // Normally only the first row decides, because both branches end with a break.
                    // The loop moves on to the next row only when the overlap check reports a
                    // clash; that row then gets the "busy" message again or goes through the owner
                    // checks.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // When overlapping is allowed, no overlap check is made and only the
                        // session-owner rule applies.
                        if (Convert.ToBoolean(dt.Rows[i]["AllowTrainerOverlapping"]) == true)
                        {
                            // A Sessionowner of 0 means there is no owner to compare against, so
                            // any HostUserId is accepted.
                            if (Convert.ToInt32(dt.Rows[i]["Sessionowner"]) != 0)
                            {
                                if (HostUserId != Convert.ToInt32(dt.Rows[i]["Sessionowner"]))
                                {
                                    // A host other than the session owner is rejected unless the
                                    // row grants Canchangesessionowner.
                                    if (Convert.ToBoolean(dt.Rows[i]["Canchangesessionowner"]) != true)

                                    {
                                        errormessage = "User does not have rights to change appointmentwith from sessionowner";
                                    }
                                }

                            }
                            break;
                        }                       
                        else
                        {
                            // IsOverLapping takes no row data, so its answer is the same on every
                            // pass of the loop.
                            bool is_overlap = IsOverLapping();
                            if (is_overlap)
                            {
                                errormessage = "Trainer is busy";
                            }
                            else
                            {
                                // When no overlap is found, the same owner rule as the overlapping
                                // branch applies, and then the loop stops.
                                if (Convert.ToInt32(dt.Rows[i]["Sessionowner"]) != 0)
                                {
                                    if (HostUserId != Convert.ToInt32(dt.Rows[i]["Sessionowner"]))
                                    {
                                        if (Convert.ToBoolean(dt.Rows[i]["Canchangesessionowner"]) != true)

                                        {
                                            errormessage = "User does not have rights to change appointmentwith from sessionowner";
                                        }
                                    }

                                }
                                break;
                            }
                        }
                    }
                }
                else
                {
                    errormessage = "Member does  not  have  valid membership";
                }


            }
            catch (Exception ex)
            {
                // The exception text replaces any message already set, so the caller sees only the
                // failure.
                errormessage = ex.Message.ToString();
            }

        }

        /// <summary>
        /// Inserts the schedule inside the shared transaction and returns the generated
        /// XREF_ScheduleId. It also stores that id and ScheduleId back on the object for later
        /// calls.
        /// </summary>
        public long Schedule_Insert()
        {
            // The nullable bools are first mapped to -1 for null, 1 for true and 0 for false. The
            // parameters below then send -1 as DBNull, so the database receives NULL rather than a
            // false value.
            int _IsSchedule = 0, _IsAllDay = 0, _IsMember = 0, _IsRecurring = 0;
            if (IsSchedule == null)
                _IsSchedule = -1;
            else if (IsSchedule == true)
                _IsSchedule = 1;
            else
                _IsSchedule = 0;

            if (IsAllDay == null)
                _IsAllDay = -1;
            else if (IsAllDay == true)
                _IsAllDay = 1;
            else
                _IsAllDay = 0;

            if (IsMember == null)
                _IsMember = -1;
            else if (IsMember == true)
                _IsMember = 1;
            else
                _IsMember = 0;

            // IsRecurring has no -1 case: null and false both map to 0, so @IsRecurring is always
            // sent as 0 or 1.
            if (IsRecurring == true)
                _IsRecurring = 1;
            else
                _IsRecurring = 0;

            // StartDate and EndDate must have values, because .Value throws on null. The optional
            // dates (CreatedDate, UpdatedDate, MachineTime, ServerTime) go through
            // Common.ToDateTime only when set and are sent as DBNull otherwise.
            MySqlParameter[] sqlParams ={
                                        new MySqlParameter("@ScheduleId",ScheduleId),
                                        new MySqlParameter("@HostUserId",HostUserId),
                                        new MySqlParameter("@PurposeId",PurposeId),
                                        new MySqlParameter("@PurposeName",PurposeName),
                                        new MySqlParameter("@StartDate",Common.ToDateTime(StartDate.Value.DateTime)),
                                        new MySqlParameter("@EndDate",Common.ToDateTime(EndDate.Value.DateTime)),
                                        new MySqlParameter("@IsSchedule",_IsSchedule==-1?(object)DBNull.Value:_IsSchedule),
                                        new MySqlParameter("@CreatedDate",CreatedDate==null? (object)DBNull.Value:Common.ToDateTime(CreatedDate.Value.DateTime)),
                                        new MySqlParameter("@UpdatedDate",UpdatedDate==null? (object)DBNull.Value:Common.ToDateTime(UpdatedDate.Value.DateTime)),
                                        new MySqlParameter("@CreatedBy",CreatedBy),
                                        new MySqlParameter("@UpdatedBy",UpdatedBy == null? (object)DBNull.Value:UpdatedBy),
                                        new MySqlParameter("@IsAllDay",_IsAllDay==-1?(object)DBNull.Value:_IsAllDay),
                                        new MySqlParameter("@Comments",Comments),
                                        new MySqlParameter("@CompanyId",CompanyId),
                                        new MySqlParameter("@IsMember",_IsMember==-1?(object)DBNull.Value:_IsMember),
                                        new MySqlParameter("@TenantId",TenantId),
                                        new MySqlParameter("@TenantName",TenantName),
                                        new MySqlParameter("@ParentId",ParentId),
                                         new MySqlParameter("@guid",string.IsNullOrEmpty(guid)?(object)DBNull.Value:guid),
                                        new MySqlParameter("@Title",string.IsNullOrEmpty(Title)?(object)DBNull.Value:Title),
                                          new MySqlParameter("@CancellationReason",string.IsNullOrEmpty(CancellationReason)?(object)DBNull.Value:CancellationReason ),
                                          new MySqlParameter("@RoomId",RoomId ==null? (object)DBNull.Value:RoomId),
                                        new MySqlParameter("@RoomName",string.IsNullOrEmpty(RoomName)?(object)DBNull.Value:RoomName ),
                                             new MySqlParameter("@TrackMode",string.IsNullOrEmpty(TrackMode)?(object)DBNull.Value:TrackMode ),
                                        new MySqlParameter("@MachineId",MachineId==null?(object)DBNull.Value:MachineId),
                                        new MySqlParameter("@MachineTime",MachineTime == null? (object)DBNull.Value:Common.ToDateTime(MachineTime.Value.DateTime)),
                                       new MySqlParameter("@ServerTime",ServerTime== null? (object)DBNull.Value:Common.ToDateTime(ServerTime.Value.DateTime)),
                                        new MySqlParameter("@TimeType",string.IsNullOrEmpty(TimeType)?(object)DBNull.Value:TimeType),
                                        new MySqlParameter("@MachineTimeVerifiedby",MachineTimeVerifiedBy),
                                        new MySqlParameter("@VerifiedTime",VerifiedTime),
                                        new MySqlParameter("@VerifiedComments",string.IsNullOrEmpty(VerifiedComments)?(object)DBNull.Value:VerifiedComments),
                                        new MySqlParameter("@ClassSubtype",string.IsNullOrEmpty(ClassSubtype)?(object)DBNull.Value:ClassSubtype),
                                        new MySqlParameter("@ClassSubId",ClassSubId),
                                        new MySqlParameter("@Description",string.IsNullOrEmpty(Description)?(object)DBNull.Value:Description),
                                 new MySqlParameter("@vGuid",string.IsNullOrEmpty(vGuid)?(object)DBNull.Value:vGuid),
                                 new MySqlParameter("@MAXCapacity",MAXCapacity),
                                 new MySqlParameter("@MAXWaitList",MAXWaitList),
                                 new MySqlParameter("@RecordType",string.IsNullOrEmpty(RecordType)?(object)DBNull.Value:RecordType),
                                 new MySqlParameter("@IsRecurring",_IsRecurring==-1?(object)DBNull.Value:_IsRecurring),
                                 new MySqlParameter("@SessionNature",string.IsNullOrEmpty(SessionNature)?(object)DBNull.Value:SessionNature),
                                 new MySqlParameter("@ClassStatus",string.IsNullOrEmpty(ClassStatus)?(object)DBNull.Value:ClassStatus),new MySqlParameter("@CommisionCalculationMode",string.IsNullOrEmpty(CommisionCalculationMode)?(object)DBNull.Value:CommisionCalculationMode)

                                       };

             // The insert returns the generated ids as a result set. Each row overwrites both ids,
             // so the last row wins.
             using (MySqlDataReader _result = ScheduleDAL.Schedule_Insert(tran, sqlParams))
            {
                if (_result.HasRows)
                {
                    while (_result.Read())
                    {
                        XREF_ScheduleId = Convert.ToInt64(_result["Xref_ScheduleID"]);
                        ScheduleId = Convert.ToInt64(_result["ScheduleId"]);
                    }
                }
            }
            // If the insert returns no rows, XREF_ScheduleId keeps whatever value it had before
            // and that value is returned unchanged.
            return XREF_ScheduleId;
        }
    }
}
