/*
 * Turns a schedule's in-memory state into database writes: one schedule record, a bulk
 * commission-status change, and bulk inserts or updates of the user and member links to a
 * schedule. Each method reads the instance's own properties or its parameters and maps null or
 * empty values to DBNull and booleans to 1 or 0. Each one passes its result to a matching
 * ScheduleDAL method together with the same tran member. The single-record update sends 41 named
 * parameters. The bulk methods build a typed DataTable, serialize it to JSON, and return 0 without
 * calling the data layer when the table has no rows. The member insert can first run a
 * tenant-controlled validation that throws before anything is written.
 */
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using Newtonsoft.Json;
using System;
using System.Data;
using MySql.Data.MySqlClient;


namespace AldeRix.QuavoLin
{
    public partial class ScheduleBLL : Schedule
    {
        #region "public methods & functions"

        /// <summary>
        /// Writes the current schedule's fields as one update and returns whatever long
        /// ScheduleDAL.Schedule_Update reports. Every value comes from this instance's properties,
        /// so they must all be set before the call. Nothing is read back into the object.
        /// </summary>
        public long Schedule_Update()
        {
            // These hold tri-state encodings of nullable flags: -1 means "no value" and is later
            // sent as DBNull, 1 is true and 0 is false.
            int i_IsSchedule = 0;
            int i_IsAllDay = 0;
            int i_IsMember = 0;
            int i_IsRecuring = 0;
            // The size must match the highest index filled below (0 to 40). Adding a parameter
            // means growing the array, or the new slot throws IndexOutOfRangeException.
            MySqlParameter[] parms = new MySqlParameter[41];

            // For example, IsSchedule = null gives -1 and the parameter carries DBNull, IsSchedule
            // = true gives 1, and IsSchedule = false gives 0. The same pattern is used for
            // IsAllDay and IsMember.
            if (!IsSchedule.HasValue) i_IsSchedule = -1;
            else if (IsSchedule.Value == true) i_IsSchedule = 1;
            else i_IsSchedule = 0;

            if (!IsAllDay.HasValue) i_IsAllDay = -1;
            else if (IsAllDay.Value == true) i_IsAllDay = 1;
            else i_IsAllDay = 0;

            if (!IsMember.HasValue) i_IsMember = -1;
            else if (IsMember.Value == true) i_IsMember = 1;
            else i_IsMember = 0;

            // Only true gives 1, and anything else gives 0.
            if (IsRecurring == true) i_IsRecuring = 1;
            else i_IsRecuring = 0;

            // Identity, host and purpose values are passed as they are, without null or empty
            // handling.
            parms[0] = new MySqlParameter("@Xref_ScheduleId", XREF_ScheduleId);
            parms[1] = new MySqlParameter("@ScheduleId", ScheduleId);
            parms[2] = new MySqlParameter("@HostUserId", HostUserId);
            parms[3] = new MySqlParameter("@PurposeId", PurposeId);
            parms[4] = new MySqlParameter("@PurposeName", PurposeName);

            // .DateTime takes the clock time from the DateTimeOffset and drops the offset, so
            // 09:00 at +05:30 is sent as 09:00 with no zone. A missing value is sent as DBNull.
            parms[5] = new MySqlParameter("@StartDate", ((!StartDate.HasValue) ? (object)DBNull.Value : (object)StartDate.Value.DateTime));
            parms[6] = new MySqlParameter("@EndDate", ((!EndDate.HasValue) ? (object)DBNull.Value : (object)EndDate.Value.DateTime));
            // The -1 sentinel chosen above is what decides between DBNull and the 1 or 0 flag.
            parms[7] = new MySqlParameter("@IsSchedule", (i_IsSchedule == -1 ? DBNull.Value : (object)i_IsSchedule));
            // Convert.ToDateTime on a DateTime returns the same value, so this behaves like the
            // StartDate and EndDate lines.
            parms[8] = new MySqlParameter("@UpdatedDate", (!UpdatedDate.HasValue ? (object)DBNull.Value : Convert.ToDateTime(UpdatedDate.Value.DateTime)));
            parms[9] = new MySqlParameter("@UpdatedBy", UpdatedBy);
            parms[10] = new MySqlParameter("@IsAllDay", (i_IsAllDay == -1 ? DBNull.Value : (object)i_IsAllDay));
            parms[11] = new MySqlParameter("@Comments", Comments);
            parms[12] = new MySqlParameter("@CompanyId", CompanyId);
            parms[13] = new MySqlParameter("@IsMember", (i_IsMember==-1 ? DBNull.Value : (object)i_IsMember));
            parms[14] = new MySqlParameter("@TenantId", TenantId);
            parms[15] = new MySqlParameter("@TenantName", TenantName);
            parms[16] = new MySqlParameter("@ParentId", ParentId);
            parms[17] = new MySqlParameter("@guid", guid);
            parms[18] = new MySqlParameter("@Title", Title);
            parms[19] = new MySqlParameter("@CancellationReason", CancellationReason);
            parms[20] = new MySqlParameter("@RoomId", RoomId);
            parms[21] = new MySqlParameter("@RoomName", RoomName);
            parms[22] = new MySqlParameter("@TrackMode", TrackMode);
            parms[23] = new MySqlParameter("@MachineId", MachineId);
            parms[24] = new MySqlParameter("@MachineTime", ((!MachineTime.HasValue) ? (object)DBNull.Value : (object)MachineTime.Value.DateTime));
            parms[25] = new MySqlParameter("@ServerTime", ((!ServerTime.HasValue) ? (object)DBNull.Value : (object)ServerTime.Value.DateTime));
            // For the text fields handled this way, both null and "" become DBNull. The database
            // therefore never receives an empty string for them.
            parms[26] = new MySqlParameter("@TimeType", (!string.IsNullOrEmpty(TimeType) ? TimeType : (object)DBNull.Value));
            parms[27] = new MySqlParameter("@MachineTimeVerifiedby", MachineTimeVerifiedBy);
            parms[28] = new MySqlParameter("@VerifiedTime", VerifiedTime);
            parms[29] = new MySqlParameter("@VerifiedComments", (!string.IsNullOrEmpty(VerifiedComments) ? VerifiedComments : (object)DBNull.Value));
            parms[30] = new MySqlParameter("@ClassSubtype", (!string.IsNullOrEmpty(ClassSubtype) ? ClassSubtype : (object)DBNull.Value ));
            parms[31] = new MySqlParameter("@ClassSubId", ClassSubId);
            parms[32] = new MySqlParameter("@Description", (!string.IsNullOrEmpty(Description) ? Description : (object)DBNull.Value));
            parms[33] = new MySqlParameter("@vGuid", (!string.IsNullOrEmpty(vGuid) ? vGuid : (object)DBNull.Value));
            parms[34] = new MySqlParameter("@MAXCapacity", MAXCapacity);
            parms[35] = new MySqlParameter("@MAXWaitList", MAXWaitList);
            parms[36] = new MySqlParameter("@RecordType", (!string.IsNullOrEmpty(RecordType) ? RecordType : (object)DBNull.Value));
            parms[37] = new MySqlParameter("@IsRecurring", (i_IsRecuring == -1 ? DBNull.Value : (object)i_IsRecuring));
            parms[38] = new MySqlParameter("@SessionNature", (!string.IsNullOrEmpty(SessionNature) ? SessionNature : (object)DBNull.Value));
            parms[39] = new MySqlParameter("@ClassStatus", (!string.IsNullOrEmpty(ClassStatus) ? ClassStatus : (object)DBNull.Value));
            parms[40] = new MySqlParameter("@CommisionCalculationMode", (!string.IsNullOrEmpty(CommisionCalcMode) ? CommisionCalcMode : (object)DBNull.Value));
            
            // The statement runs under this instance's tran, so it commits or rolls back with
            // whatever else shares that transaction.
            return ScheduleDAL.Schedule_Update(tran, parms);
        }

        /// <summary>
        /// Applies one commission-processed value to many schedule/host pairs packed into strData.
        /// All rows share the given tenantId. It returns the data layer's long result, or 0 if no
        /// rows were built.
        /// </summary>
        public long Commision_Status_Update_bulk(string strData,string CommisionProcessed,Int32 tenantId)
        {
            // Records are separated by "~@@~". For example, "5~~101~@@~6~~102" gives two records:
            // "5~~101" and "6~~102". StringSplitOptions.None keeps empty pieces, so a trailing
            // separator yields an empty record.
            var rowsplit = strData.Split(new[] { "~@@~" }, StringSplitOptions.None);
            DataTable dtClassSub = new DataTable();

            // The column names and types here define the JSON keys and value types that reach the
            // data layer.
            dtClassSub.Columns.Add("Xref_ScheduleId", Type.GetType("System.Int64"));
            dtClassSub.Columns.Add("HostUserId", Type.GetType("System.Int64"));
            dtClassSub.Columns.Add("tenantId", Type.GetType("System.Int32"));
            dtClassSub.Columns.Add("CommisionProcessed", Type.GetType("System.String"));
                                    

            for (int i = 0; i < rowsplit.Length; i++)
            {
                // Each record must contain at least one "~~", because index 1 is read below. A
                // record without it throws IndexOutOfRangeException.
                var column = rowsplit[i].Split(new[] { "~~" }, StringSplitOptions.None);
                DataRow dr;
                dr = dtClassSub.NewRow();

                // The order is reversed from the column list: the second piece is the
                // Xref_ScheduleId and the first is the HostUserId. So "5~~101" stores
                // Xref_ScheduleId 101 and HostUserId 5. Both are strings going into Int64 columns,
                // so they must hold integer text.
                dr["Xref_ScheduleId"] = column[1];
                dr["HostUserId"] = column[0];
                // tenantId and CommisionProcessed are the same on every row, taken from the
                // method's arguments.
                dr["tenantId"] = tenantId;
                dr["CommisionProcessed"] = CommisionProcessed;
                               

                dtClassSub.Rows.Add(dr);
            }
            long iRowAffected = 0;
            if (dtClassSub.Rows.Count > 0)
            {
                // Newtonsoft.Json writes a DataTable as an array of objects keyed by column name,
                // for example [{"Xref_ScheduleId":101,"HostUserId":5,...}].
                string data1 = JsonConvert.SerializeObject(dtClassSub);
                iRowAffected = ScheduleDAL.Commision_Status_Update_bulk(tran, data1);
                return iRowAffected;
            }
            else
            {
                return iRowAffected;
            }
        }

        /// <summary>
        /// Inserts every entry of ScheduleUsers as a link row for this schedule in one data-layer
        /// call. It returns that call's long result, or 0 when no non-null entries exist.
        /// </summary>
        public long ScheduleXRef_Users_Insert()
        {
            // The schema fixes the JSON keys and types. The row-filling code below must use
            // exactly these column names, or the DataRow indexer throws ArgumentException.
            DataTable dtScheduleXRef_Users = new DataTable();

            dtScheduleXRef_Users.Columns.Add("Xref_ScheduleId", Type.GetType("System.Int64"));
            dtScheduleXRef_Users.Columns.Add("ScheduleId", Type.GetType("System.Int64"));
            dtScheduleXRef_Users.Columns.Add("UserId", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("StartDate", Type.GetType("System.DateTime"));
            dtScheduleXRef_Users.Columns.Add("EndDate", Type.GetType("System.DateTime"));
            dtScheduleXRef_Users.Columns.Add("PurposeId", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("PurposeName", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("TenantId", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("TenantName", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("IsSchedule", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("StatusId", Type.GetType("System.Int16"));
            dtScheduleXRef_Users.Columns.Add("UpdatedBy", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("UpdatedDate", Type.GetType("System.DateTime"));
            dtScheduleXRef_Users.Columns.Add("Reason", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("MachineTime", Type.GetType("System.DateTime"));
            dtScheduleXRef_Users.Columns.Add("ServerTime", Type.GetType("System.DateTime"));
            dtScheduleXRef_Users.Columns.Add("TimeType", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("MachineTimeVerifiedby", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("VerifiedTime", Type.GetType("System.DateTime"));
            dtScheduleXRef_Users.Columns.Add("VerifiedComments", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("ClassSubtype", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("ClassSubId", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("Description", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("vGuid", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("MAXCapacity", Type.GetType("System.Int16"));
            dtScheduleXRef_Users.Columns.Add("MAXWaitList", Type.GetType("System.Int16"));
            dtScheduleXRef_Users.Columns.Add("RecordType", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("IsRecurring", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("SessionNature", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("Device", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("Mobile", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("Web", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("Before", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("ClassStatus", Type.GetType("System.String"));

            foreach (ScheduleXRef_Users xrefusers in ScheduleUsers)
            {             
                // Null entries in ScheduleUsers are skipped, so an array that holds only nulls
                // produces no rows and returns 0.
                if (xrefusers == null) continue;
                DataRow dr = dtScheduleXRef_Users.NewRow();

                dr["Xref_ScheduleId"] = xrefusers.Xref_ScheduleId;
                dr["ScheduleId"] = xrefusers.ScheduleId;
                dr["UserId"] = xrefusers.UserId;
                // StartDate and EndDate must have values, because .Value on an empty nullable
                // throws InvalidOperationException. Like the schedule update, only the clock time
                // is kept and the offset is dropped.
                dr["StartDate"] = xrefusers.StartDate.Value.DateTime;
                dr["EndDate"] = xrefusers.EndDate.Value.DateTime;
                dr["PurposeId"] = xrefusers.PurposeId;
                dr["PurposeName"] = xrefusers.PurposeName;
                dr["TenantId"] = xrefusers.TenantId;
                dr["TenantName"] = xrefusers.TenantName;
                // The boolean is stored as 1 or 0 to fit the Int32 column.
                dr["IsSchedule"] = (xrefusers.IsSchedule ? 1 : 0);
                dr["StatusId"] = xrefusers.StatusId;
                dr["UpdatedBy"] = xrefusers.UpdatedBy;
                // A missing UpdatedDate becomes DBNull, which the JSON carries as null.
                dr["UpdatedDate"] = (!xrefusers.UpdatedDate.HasValue ? (object)DBNull.Value : xrefusers.UpdatedDate.Value.DateTime);
                dr["Reason"] = xrefusers.Reason;
               

                // Each optional time is stored as DBNull when absent, and otherwise as its
                // DateTime without the offset.
                if (!xrefusers.MachineTime.HasValue) dr["MachineTime"] = (object)DBNull.Value;
                else dr["MachineTime"] = xrefusers.MachineTime.Value.DateTime;

                if (!xrefusers.ServerTime.HasValue) dr["ServerTime"] = (object)DBNull.Value;
                else dr["ServerTime"] = xrefusers.ServerTime.Value.DateTime; 

                dr["TimeType"] = xrefusers.TimeType;

                // When it has a value, the nullable int is boxed as its underlying int, which fits
                // the Int32 column.
                if (!xrefusers.MachineTimeVerifiedBy.HasValue) dr["MachineTimeVerifiedby"] = (object)DBNull.Value;
                else dr["MachineTimeVerifiedby"] = xrefusers.MachineTimeVerifiedBy;

                if (!xrefusers.VerifiedTime.HasValue) dr["VerifiedTime"] = (object)DBNull.Value;
                else dr["VerifiedTime"] = xrefusers.VerifiedTime;       

                dr["VerifiedComments"] = xrefusers.VerifiedComments;
                dr["ClassSubtype"] = xrefusers.ClassSubtype;

                if (!xrefusers.ClassSubId.HasValue) dr["ClassSubId"] = (object)DBNull.Value;
                else dr["ClassSubId"] = xrefusers.ClassSubId;

                dr["Description"] = xrefusers.Description;
                dr["vGuid"] = xrefusers.vGuid;
                // These go into Int16 columns, so values outside -32768..32767 cannot be stored.
                dr["MAXCapacity"] = xrefusers.MAXCapacity;
                dr["MAXWaitList"] = xrefusers.MAXWaitList;
                dr["RecordType"] = xrefusers.RecordType;

                dr["IsRecurring"] = (xrefusers.IsRecurring ? 1 : 0);
                dr["SessionNature"] = xrefusers.SessionNature;

                dr["ClassStatus"] = xrefusers.ClassStatus;
                dr["Device"] = xrefusers.Device;
                dr["Mobile"] = xrefusers.Mobile;
                dr["Web"] = xrefusers.Web;
                dr["Before"] = xrefusers.Before;

                dtScheduleXRef_Users.Rows.Add(dr);
            }

            // This stays 0 when the table is empty, so callers cannot tell "nothing to insert"
            // apart from a data-layer result of 0.
            long iRowAffected = 0;
            if (dtScheduleXRef_Users.Rows.Count > 0)
            {
                string data = JsonConvert.SerializeObject(dtScheduleXRef_Users);
                // The schedule key comes from this instance's ScheduleId, not from the rows. The
                // rows carry their own ScheduleId values as well.
                iRowAffected = ScheduleDAL.ScheduleXRef_Users_Insert(tran, Convert.ToInt64(ScheduleId), data);
                return iRowAffected;
            }
            else
            {
                return iRowAffected;
            }           
        }

        /// <summary>
        /// Sends every entry of ScheduleUsers as an update in one data-layer call and returns its
        /// long result, or 0 if ScheduleUsers is empty.
        /// </summary>
        public long ScheduleXRef_Users_Update()
        {
            // The columns are the same as in the insert, with ClassStatus placed before Device.
            // Each value is assigned by name, so the column position does not affect filling the
            // rows.
            DataTable dtScheduleXRef_Users = new DataTable();


            dtScheduleXRef_Users.Columns.Add("Xref_ScheduleId", Type.GetType("System.Int64"));
            dtScheduleXRef_Users.Columns.Add("ScheduleId", Type.GetType("System.Int64"));
            dtScheduleXRef_Users.Columns.Add("UserId", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("StartDate", Type.GetType("System.DateTime"));
            dtScheduleXRef_Users.Columns.Add("EndDate", Type.GetType("System.DateTime"));
            dtScheduleXRef_Users.Columns.Add("PurposeId", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("PurposeName", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("TenantId", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("TenantName", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("IsSchedule", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("StatusId", Type.GetType("System.Int16"));
            dtScheduleXRef_Users.Columns.Add("UpdatedBy", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("UpdatedDate", Type.GetType("System.DateTime"));
            dtScheduleXRef_Users.Columns.Add("Reason", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("MachineTime", Type.GetType("System.DateTime"));
            dtScheduleXRef_Users.Columns.Add("ServerTime", Type.GetType("System.DateTime"));
            dtScheduleXRef_Users.Columns.Add("TimeType", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("MachineTimeVerifiedby", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("VerifiedTime", Type.GetType("System.DateTime"));
            dtScheduleXRef_Users.Columns.Add("VerifiedComments", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("ClassSubtype", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("ClassSubId", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("Description", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("vGuid", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("MAXCapacity", Type.GetType("System.Int16"));
            dtScheduleXRef_Users.Columns.Add("MAXWaitList", Type.GetType("System.Int16"));
            dtScheduleXRef_Users.Columns.Add("RecordType", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("IsRecurring", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("SessionNature", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("ClassStatus", Type.GetType("System.String"));
            dtScheduleXRef_Users.Columns.Add("Device", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("Mobile", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("Web", Type.GetType("System.Int32"));
            dtScheduleXRef_Users.Columns.Add("Before", Type.GetType("System.Int32"));


            // Entries are used without a null check here, so every element of ScheduleUsers must
            // be non-null.
            foreach (ScheduleXRef_Users xrefusers in ScheduleUsers)
            {      
                DataRow dr = dtScheduleXRef_Users.NewRow();

                dr["Xref_ScheduleId"] = xrefusers.Xref_ScheduleId;
                dr["ScheduleId"] = xrefusers.ScheduleId;
                dr["UserId"] = xrefusers.UserId;
                // Both dates must be present, because .Value throws on an empty nullable.
                dr["StartDate"] = xrefusers.StartDate.Value.DateTime;
                dr["EndDate"] = xrefusers.EndDate.Value.DateTime;
                dr["PurposeId"] = xrefusers.PurposeId;
                dr["PurposeName"] = xrefusers.PurposeName;
                dr["TenantId"] = xrefusers.TenantId;
                dr["TenantName"] = xrefusers.TenantName;
                dr["IsSchedule"] = (xrefusers.IsSchedule ? 1 : 0);
                dr["StatusId"] = xrefusers.StatusId;
                dr["UpdatedBy"] = xrefusers.UpdatedBy;
                dr["UpdatedDate"] = (!xrefusers.UpdatedDate.HasValue ? (object)DBNull.Value : xrefusers.UpdatedDate.Value.DateTime);
                dr["Reason"] = xrefusers.Reason;

                if (!xrefusers.MachineTime.HasValue) dr["MachineTime"] = (object)DBNull.Value;
                else dr["MachineTime"] = xrefusers.MachineTime.Value.DateTime;

                if (!xrefusers.ServerTime.HasValue) dr["ServerTime"] = (object)DBNull.Value;
                else dr["ServerTime"] = xrefusers.ServerTime.Value.DateTime;

                dr["TimeType"] = xrefusers.TimeType;

                if (!xrefusers.MachineTimeVerifiedBy.HasValue) dr["MachineTimeVerifiedby"] = (object)DBNull.Value;
                else dr["MachineTimeVerifiedby"] = xrefusers.MachineTimeVerifiedBy;

                if (!xrefusers.VerifiedTime.HasValue) dr["VerifiedTime"] = (object)DBNull.Value;
                else dr["VerifiedTime"] = xrefusers.VerifiedTime;      

                dr["VerifiedComments"] = xrefusers.VerifiedComments;
                dr["ClassSubtype"] = xrefusers.ClassSubtype;

                if (!xrefusers.ClassSubId.HasValue) dr["ClassSubId"] = (object)DBNull.Value;
                else dr["ClassSubId"] = xrefusers.ClassSubId;

                dr["Description"] = xrefusers.Description;
                dr["vGuid"] = xrefusers.vGuid;
                dr["MAXCapacity"] = xrefusers.MAXCapacity;
                dr["MAXWaitList"] = xrefusers.MAXWaitList;
                dr["RecordType"] = xrefusers.RecordType;

                // Only true stores 1, and anything else stores 0.
                if (xrefusers.IsRecurring == true) dr["IsRecurring"] = 1;
                else dr["IsRecurring"] = 0;

                dr["SessionNature"] = xrefusers.SessionNature;
                dr["ClassStatus"] = xrefusers.ClassStatus;
                dr["Device"] = xrefusers.Device;
                dr["Mobile"] = xrefusers.Mobile;
                dr["Web"] = xrefusers.Web;
                dr["Before"] = xrefusers.Before;

                dtScheduleXRef_Users.Rows.Add(dr);
            }

            // The keys passed alongside the JSON are read from row 0 below, which is why the call
            // needs at least one row.
            long iRowAffected = 0;
            if (dtScheduleXRef_Users.Rows.Count > 0)
            {
                string data = JsonConvert.SerializeObject(dtScheduleXRef_Users);
                // Only the first row's ScheduleId and Xref_ScheduleId are passed as separate
                // arguments. With rows for Xref 101 and 102, the call receives 101, while both
                // rows still travel in the JSON.
                iRowAffected = ScheduleDAL.ScheduleXref_Users_Update(tran, Convert.ToInt64(dtScheduleXRef_Users.Rows[0]["ScheduleId"]), Convert.ToInt64(dtScheduleXRef_Users.Rows[0]["Xref_ScheduleId"]), data);
                return iRowAffected;
            }
            else
            {
                return iRowAffected;
            }
                    
        }

        /// <summary>
        /// Inserts every entry of ScheduleMembers as a member link for this schedule. It returns
        /// the data layer's long result, or 0 for an empty array. A tenant setting can turn on a
        /// validation step that runs before any rows are built and throws on failure, so a failed
        /// check reaches no data-layer call.
        /// </summary>
        public long ScheduleXRef_Members_Insert()
        {
            // iMemberId stays 0 unless exactly one member is being added. validationMsg is filled
            // by the validation call through ref.
            Int32 iMemberId = 0;
            string validationMsg = "";
            DataTable dtScheduleXRef_Members = new DataTable();

            dtScheduleXRef_Members.Columns.Add("Xref_ScheduleId", Type.GetType("System.Int64"));
            dtScheduleXRef_Members.Columns.Add("ScheduleId", Type.GetType("System.Int64"));
            dtScheduleXRef_Members.Columns.Add("MemberId", Type.GetType("System.Int32"));
            dtScheduleXRef_Members.Columns.Add("StartDate", Type.GetType("System.DateTime"));
            dtScheduleXRef_Members.Columns.Add("EndDate", Type.GetType("System.DateTime"));
            dtScheduleXRef_Members.Columns.Add("PurposeId", Type.GetType("System.Int32"));
            dtScheduleXRef_Members.Columns.Add("PurposeName", Type.GetType("System.String"));
            dtScheduleXRef_Members.Columns.Add("TenantId", Type.GetType("System.Int32"));
            dtScheduleXRef_Members.Columns.Add("TenantName", Type.GetType("System.String"));
            dtScheduleXRef_Members.Columns.Add("StatusId", Type.GetType("System.Int16"));
            dtScheduleXRef_Members.Columns.Add("UpdatedBy", Type.GetType("System.Int32"));
            dtScheduleXRef_Members.Columns.Add("UpdatedDate", Type.GetType("System.DateTime"));
            dtScheduleXRef_Members.Columns.Add("Reason", Type.GetType("System.String"));
            dtScheduleXRef_Members.Columns.Add("MemberProductInfoId", Type.GetType("System.Int32"));
            dtScheduleXRef_Members.Columns.Add("UnChargeablenoShow", Type.GetType("System.Int16"));
            dtScheduleXRef_Members.Columns.Add("Used", Type.GetType("System.Int32"));
            dtScheduleXRef_Members.Columns.Add("TotalUsed", Type.GetType("System.Int16"));
            dtScheduleXRef_Members.Columns.Add("TotalBooked", Type.GetType("System.Int16"));
            dtScheduleXRef_Members.Columns.Add("TotalNoShow", Type.GetType("System.Int16"));
            dtScheduleXRef_Members.Columns.Add("IsLatest", Type.GetType("System.Int32"));
            dtScheduleXRef_Members.Columns.Add("Commission", Type.GetType("System.Int32"));
            dtScheduleXRef_Members.Columns.Add("TrackMode", Type.GetType("System.String"));
            dtScheduleXRef_Members.Columns.Add("MachineId", Type.GetType("System.String"));
            dtScheduleXRef_Members.Columns.Add("AttendanceType", Type.GetType("System.String"));
            dtScheduleXRef_Members.Columns.Add("MachineTime", Type.GetType("System.DateTime"));
            dtScheduleXRef_Members.Columns.Add("ServerTime", Type.GetType("System.DateTime"));
            dtScheduleXRef_Members.Columns.Add("TimeType", Type.GetType("System.String"));
            dtScheduleXRef_Members.Columns.Add("MachineTimeVerifiedby", Type.GetType("System.Int32"));
            dtScheduleXRef_Members.Columns.Add("VerifiedTime", Type.GetType("System.DateTime"));
            dtScheduleXRef_Members.Columns.Add("VerifiedComments", Type.GetType("System.String"));
            dtScheduleXRef_Members.Columns.Add("ClassSubtype", Type.GetType("System.String"));
            dtScheduleXRef_Members.Columns.Add("ClassSubId", Type.GetType("System.Int32"));
            dtScheduleXRef_Members.Columns.Add("Description", Type.GetType("System.String"));
            dtScheduleXRef_Members.Columns.Add("vGuid", Type.GetType("System.String"));
            dtScheduleXRef_Members.Columns.Add("MAXCapacity", Type.GetType("System.Int16"));
            dtScheduleXRef_Members.Columns.Add("MAXWaitList", Type.GetType("System.Int16"));
            dtScheduleXRef_Members.Columns.Add("RecordType", Type.GetType("System.String"));
            dtScheduleXRef_Members.Columns.Add("IsRecurring", Type.GetType("System.Int32"));
            dtScheduleXRef_Members.Columns.Add("SessionNature", Type.GetType("System.String"));
            dtScheduleXRef_Members.Columns.Add("ClassStatus", Type.GetType("System.String"));

            // With one member, that member's id is used. With zero or several, iMemberId remains 0
            // and the validation below receives "0".
            if (ScheduleMembers.Length == 1)
            {
                iMemberId = ScheduleMembers[0].MemberId;
            }
            DataTable dt= new DataTable();
            // This reads the tenant's setting with the given name. The result must not be null,
            // because Rows is read straight after. A table with no rows skips the validation.
            dt = global::NORROFEN.Helper.get_gymParameter("checksessionownerproductwiseforappointmentwith", false, Convert.ToString(TenantId));
            if (dt.Rows.Count > 0)
            {
                // The comparison is lower-cased, so "Yes", "YES" and "yes" all turn the check on.
                // Any other value skips it.
                if(Convert.ToString(dt.Rows[0]["PRM_Value"]).ToLower()=="yes")
                {
                    // MultiMemberId is set on the instance just before the validation runs, so the
                    // validation sees the single member id computed above.
                    MultiMemberId = Convert.ToString(iMemberId);
                    validateappointmentwithandsessionowner(ref validationMsg);
                    if (!string.IsNullOrEmpty(validationMsg))
                    {
                        // A non-empty message aborts the whole insert with a plain Exception that
                        // carries that text. No rows are built or written.
                        throw new Exception(validationMsg);
                    }
                }
            }
            // The loop has no null check, so every element of ScheduleMembers must be non-null.
            foreach (ScheduleXRef_Members xrefmembers in ScheduleMembers)
            {
              
                DataRow dr = dtScheduleXRef_Members.NewRow();

                dr["Xref_ScheduleId"] = xrefmembers.Xref_ScheduleId;
                dr["ScheduleId"] = xrefmembers.ScheduleId;
                dr["MemberId"] = xrefmembers.MemberId;
                // StartDate and EndDate must be present, because .Value on an empty nullable
                // throws. The offset is dropped and only the clock time is kept.
                dr["StartDate"] = xrefmembers.StartDate.Value.DateTime;
                dr["EndDate"] = xrefmembers.EndDate.Value.DateTime;
                dr["PurposeId"] = xrefmembers.PurposeId;
                dr["PurposeName"] = xrefmembers.PurposeName;
                dr["TenantId"] = xrefmembers.TenantId;
                dr["TenantName"] = xrefmembers.TenantName;
                dr["StatusId"] = xrefmembers.StatusId;
                dr["UpdatedBy"] = xrefmembers.UpdatedBy;
                dr["UpdatedDate"] = (!xrefmembers.UpdatedDate.HasValue ? (object)DBNull.Value : xrefmembers.UpdatedDate.Value.DateTime);
                dr["Reason"] = xrefmembers.Reason;
                // The product and usage counters are copied as they are. TotalUsed, TotalBooked,
                // TotalNoShow and UnChargeablenoShow must fit their Int16 columns.
                dr["MemberProductInfoId"] = xrefmembers.MemberProductInfoId;
                dr["UnChargeablenoShow"] = xrefmembers.UnChargeablenoShow;

                // Used and Commission are booleans stored as 1 or 0 in Int32 columns.
                dr["Used"] = (xrefmembers.Used ? 1 : 0);
                dr["TotalUsed"] = xrefmembers.TotalUsed;
                dr["TotalBooked"] = xrefmembers.TotalBooked;
                dr["TotalNoShow"] = xrefmembers.TotalNoShow;
                // Only true stores 1, and anything else stores 0.
                if(xrefmembers.IsLatest==true)
                { dr["IsLatest"] = 1; }
                else
                { dr["IsLatest"] = 0;}

                dr["Commission"] = (xrefmembers.Commission ? 1 : 0);
                dr["TrackMode"] = xrefmembers.TrackMode;
                dr["MachineId"] = xrefmembers.MachineId;
                dr["AttendanceType"] = xrefmembers.AttendanceType;

                if (!xrefmembers.MachineTime.HasValue) dr["MachineTime"] = (object)DBNull.Value;
                else dr["MachineTime"] = xrefmembers.MachineTime.Value.DateTime;

                if (!xrefmembers.ServerTime.HasValue) dr["ServerTime"] = (object)DBNull.Value;
                else dr["ServerTime"] = xrefmembers.ServerTime.Value.DateTime;

                dr["TimeType"] = xrefmembers.TimeType;

                if (!xrefmembers.MachineTimeVerifiedBy.HasValue) dr["MachineTimeVerifiedby"] = (object)DBNull.Value;
                else dr["MachineTimeVerifiedby"] = xrefmembers.MachineTimeVerifiedBy;

                if (!xrefmembers.VerifiedTime.HasValue) dr["VerifiedTime"] = (object)DBNull.Value;
                else dr["VerifiedTime"] = xrefmembers.VerifiedTime;      

                dr["VerifiedComments"] = xrefmembers.VerifiedComments;
                dr["ClassSubtype"] = xrefmembers.ClassSubtype;

                if (!xrefmembers.ClassSubId.HasValue) dr["ClassSubId"] = (object)DBNull.Value;
                else dr["ClassSubId"] = xrefmembers.ClassSubId;

                dr["Description"] = xrefmembers.Description;
                dr["vGuid"] = xrefmembers.vGuid;
                dr["MAXCapacity"] = xrefmembers.MAXCapacity;
                dr["MAXWaitList"] = xrefmembers.MAXWaitList;
                dr["RecordType"] = xrefmembers.RecordType;

                if (xrefmembers.IsRecurring == true) dr["IsRecurring"] = 1;
                else dr["IsRecurring"] = 0;

                dr["SessionNature"] = xrefmembers.SessionNature;

                dr["ClassStatus"] = xrefmembers.ClassStatus;

                dtScheduleXRef_Members.Rows.Add(dr);
            }

            long iRowAffected = 0;
            if (dtScheduleXRef_Members.Rows.Count > 0)
            {
                string data = JsonConvert.SerializeObject(dtScheduleXRef_Members);
                // As in the user insert, the schedule key is this instance's ScheduleId, converted
                // to long, and all member rows go in one JSON payload under tran.
                iRowAffected = ScheduleDAL.ScheduleXref_Members_Insert(tran, Convert.ToInt64(ScheduleId), data);
                return iRowAffected;
            }
            else
            {
                return iRowAffected;
            }      
        }
        #endregion
    }
}
