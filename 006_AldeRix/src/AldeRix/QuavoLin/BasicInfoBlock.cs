/*
 * Turns request dictionaries into TableParameters and hands them to the data layer to read a
 * member's basic information, follow-ups and appointments, or to update an appointment's status.
 * Each method reads "memberid" and "tenantid" plus call-specific keys, fills the objparam field,
 * picks the matching parameter set and returns the data layer's result. The read methods log any
 * exception and return null while still reporting ErrorCodes.Success; only
 * Appointment_StatusUpdate sets Failure.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using AldeRix.VelneVik;
using System.Data;
using AldeRix.QuavoLin.Helper;

using AldeRix.CylaRio;


namespace AldeRix.QuavoLin
{
    public class BasicInfoBlock
    {
        /// <summary>
        /// Rebuilt at the start of each method, so values from an earlier call never carry over.
        /// </summary>
        TableParameters objparam;
        /// <summary>
        /// Dates the query with the current time in the tenant's time zone, formatted with the
        /// culture's default DateTime.ToString pattern. A missing dictionary key throws
        /// KeyNotFoundException, which is logged and turns into a null result; error stays Success
        /// either way.
        /// </summary>
        public DataTable ClientBasicInfo(IDictionary<string, Object> odata, ref DataTable dt, out ErrorCodes error)
        {
            DataTable _dtresult = null;
            error = ErrorCodes.Success;
            objparam = new TableParameters();
            try
            {
                objparam.memberId = Convert.ToInt32(odata["memberid"]);
                objparam.tenantId = Convert.ToInt32(odata["tenantid"]);
                objparam.TodayDate = TimeZoneConverter.GetCurrentTimeByTimeZone(Common.GetTenantTimeZone(Convert.ToInt32(odata["tenantid"]))).DateTime.ToString();
                 // Fully qualified because this class shares the name BasicInfoBlock with the
                 // data-layer class it calls.
                 _dtresult = AldeRix.VelneVik.BasicInfoBlock.getBasicInfoData_byMemberId_TenantId(objparam.BasicInfoBlock());
            }
            catch (Exception e)
            {
                FFErrorLog.LogError(e);
            }
            return _dtresult;
        }

        /// <summary>
        /// Takes the same inputs as ClientBasicInfo but returns a DataSet and formats today's
        /// tenant-local date as yyyy-MM-dd, with no time part.
        /// </summary>
        public DataSet Data_for_Basicinfoblock(IDictionary<string, Object> odata, ref DataTable dt, out ErrorCodes error)
        {
            DataSet _dtresult = null;
            error = ErrorCodes.Success;
            objparam = new TableParameters();
            try
            {
                objparam.memberId = Convert.ToInt32(odata["memberid"]);
                objparam.tenantId = Convert.ToInt32(odata["tenantid"]);
                objparam.TodayDate = TimeZoneConverter.GetCurrentTimeByTimeZone(Common.GetTenantTimeZone(Convert.ToInt32(odata["tenantid"]))).DateTime.ToString("yyyy-MM-dd");
                _dtresult = AldeRix.VelneVik.BasicInfoBlock.Data_for_Basicinfoblock(objparam.BasicInfoBlock());
            }
            catch (Exception e)
            {
                FFErrorLog.LogError(e);
            }
            return _dtresult;
        }

        /// <summary>
        /// Needs no date: the follow-up query gets its parameters from BasicInfoBlock_New, with
        /// only member and tenant set.
        /// </summary>
        public DataTable ClientBasicInfo_followup(IDictionary<string, Object> odata, ref DataTable dt, out ErrorCodes error)
        {
            DataTable _dtresult = null;
            error = ErrorCodes.Success;
            objparam = new TableParameters();
            try
            {
                objparam.memberId = Convert.ToInt32(odata["memberid"]);
                objparam.tenantId = Convert.ToInt32(odata["tenantid"]);
                _dtresult = AldeRix.VelneVik.BasicInfoBlock.getBasicInfo_Followup_Data_byMemberId_TenantId(objparam.BasicInfoBlock_New());
            }
            catch (Exception e)
            {
                FFErrorLog.LogError(e);
            }
            return _dtresult;
        }

        /// <summary>
        /// Takes the date from the caller's "todaysdate" entry as given, instead of computing it
        /// from the tenant's time zone.
        /// </summary>
        public DataTable ClientBasicInfo_appointment(IDictionary<string, Object> odata, ref DataTable dt, out ErrorCodes error)
        {
            DataTable _dtresult = null;
            error = ErrorCodes.Success;
            objparam = new TableParameters();
            try
            {
                objparam.memberId = Convert.ToInt32(odata["memberid"]);
                objparam.tenantId = Convert.ToInt32(odata["tenantid"]);
                objparam.TodayDate = Convert.ToString(odata["todaysdate"]);
                _dtresult = AldeRix.VelneVik.BasicInfoBlock.getBasicInfo_appointment_Data_byMemberId_TenantId(objparam.BasicInfoAppointment());
            }
            catch (Exception e)
            {
                FFErrorLog.LogError(e);
            }
            return _dtresult;
        }

        /// <summary>
        /// Returns the appointment status table exposed by the data layer; no input is needed.
        /// </summary>
        public DataTable appointment_status(ref DataTable dt, out ErrorCodes error)
        {
            DataTable _dtresult = null;
            error = ErrorCodes.Success;
            try
            {
                _dtresult = AldeRix.VelneVik.BasicInfoBlock.appointment_Status_data;
            }
            catch (Exception e)
            {
                FFErrorLog.LogError(e);
            }
            return _dtresult;
        }

        /// <summary>
        /// Updates an appointment's status inside the caller's MySQL transaction, which the caller
        /// must commit or roll back. It reads "scheduleid", "memberid", "statusid", "updatedby" and
        /// "reason". On any exception it logs, returns 0 and sets error to Failure; otherwise it
        /// returns the data layer's integer result.
        /// </summary>
        public int Appointment_StatusUpdate(MySql.Data.MySqlClient.MySqlTransaction tran, IDictionary<string, Object> odata, out ErrorCodes error)
        {
            error = ErrorCodes.Success;
            objparam = new TableParameters();
            int _intResult;
            try
            {
                objparam.scheduleid = Convert.ToInt32(odata["scheduleid"]);
                objparam.memberId = Convert.ToInt32(odata["memberid"]);
                objparam.appointment_status = Convert.ToInt32(odata["statusid"]);
                objparam.userid = Convert.ToInt32(odata["updatedby"]);
                objparam.appointment_reason = Convert.ToString(odata["reason"]);

                _intResult = AldeRix.VelneVik.BasicInfoBlock.appointment_Status_update(tran, objparam.update_appointmentstatus());
            }
            catch (Exception e)
            {
                _intResult = 0;
                FFErrorLog.LogError(e);
                error = ErrorCodes.Failure;
            }
            return _intResult;
        }


    }
}
