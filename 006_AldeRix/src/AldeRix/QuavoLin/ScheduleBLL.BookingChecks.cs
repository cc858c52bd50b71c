/*
 * Decides whether a member may book an appointment for the current purpose, and wraps the
 * ScheduleDAL calls that block slots and list or update schedule members. IsSessionAvailable
 * queries the member's candidate membership rows for the tenant, purpose and appointment day. It
 * hands the reader to ValidateAppointment, which walks the rows until one allows booking, leaving
 * that row's counters in oResult and the reason for the last refusal in msg.
 * ValidateAppointment_New applies the same rule chain to a DataTable. The remaining methods copy
 * instance properties such as StartDate, EndDate, RoomId, HostUserId and XREF_ScheduleId into
 * MySqlParameter arrays and return whatever ScheduleDAL gives back, so those properties must be
 * set before calling them.
 */
using System;
using System.Web;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using System.Data;
using System.Collections;

namespace AldeRix.QuavoLin
{
    public partial class ScheduleBLL : Schedule
    {
        /// <summary>
        /// Reads rows forward and stops at the first row that passes, returning true. When a row is
        /// refused, the method writes msg and moves on to the next row, so a false result carries
        /// the message of the last refused row. An empty reader returns false and leaves oResult
        /// and msg exactly as the caller passed them. When showBaseProductType is true, the
        /// duration and session-count checks are skipped and the product type name is put into the
        /// messages.
        /// </summary>
        public bool ValidateAppointment(MySqlDataReader oreader, bool showBaseProductType, ref Hashtable oResult, ref string msg)
        {
            // Becomes true only on an accepted row, which ends the loop, or on the delayed-payment
            // shortcut, which returns at once.
            bool isSessionAvailable = false;
            int selectedBaseProductType = 0;
            int selected_MemberProductinfoId = 0;
            byte selected_ProductStatus = 0;
            short selected_TotalNoofSession = 0;
            short selected_UnChargeablenoShow = 0;
            string baseProductTypeName = "";
            bool selected_Used = false;
            short selected_TotalUsed = 0;
            short selected_TotalNoShow = 0;
            short selected_TotalBooked = 0;

            // These hold the freeze window of the current row and are cleared at the top of every
            // row, so a freeze on one row never carries into the next.
            DateTimeOffset? frzStartDate = null;
            DateTimeOffset? frzEndDate = null;


            // The non-API messages resolve their resource keys against VirtualUrl, so an empty
            // value falls back to the full-view page's local resources.
            if (VirtualUrl == "")
            {
                this.VirtualUrl = "~/MemberAppointmentFullView.aspx";
            }

            // Once a row passes, the loop breaks and any later rows are left unread.
            while (oreader.Read())
            {
                // A new table for each row means the Add calls below never hit a duplicate key.
                // After the loop, oResult describes only the last row examined, and a row with
                // product type zero leaves it empty.
                oResult = new Hashtable();
                frzStartDate = null;
                frzEndDate = null;

                // A zero product type skips every membership check, and the row is accepted in the
                // final else as an unpaid purpose.
                if (Convert.ToInt32(oreader["Producttype"]) != 0)
                {
                    selectedBaseProductType = Convert.ToInt32(oreader["ProductType"]);
                    selected_MemberProductinfoId = Convert.ToInt32(oreader["MemberProductinfoId"]);
                    // A null status is stored as 0 in oResult, but the status checks further down
                    // read the raw column again, and they accept a null status without any check.
                    selected_ProductStatus = oreader["ProductStatus"].Equals(DBNull.Value) ? (byte)0 : Convert.ToByte(oreader["ProductStatus"]);
                    // Convert.ToInt16 throws InvalidCastException on DBNull and OverflowException
                    // on values outside the short range, so these count columns must be non-null
                    // and small.
                    selected_TotalNoofSession = Convert.ToInt16(oreader["TotalNoofSession"]);

                    selected_UnChargeablenoShow = Convert.ToInt16(oreader["UnChargeablenoShow"]);
                    selected_Used = Convert.ToBoolean(oreader["Used"]);
                    selected_TotalUsed = Convert.ToInt16(oreader["TotalUsed"]);
                    selected_TotalNoShow = Convert.ToInt16(oreader["TotalNoShow"]);
                    selected_TotalBooked = Convert.ToInt16(oreader["TotalBooked"]);

                    baseProductTypeName = Convert.ToString(oreader["ProductTypeName"]);
                    // Only whether FreezeStartDate is non-null affects the outcome below. The
                    // value goes through Convert.ToDateTime and then the implicit conversion to
                    // DateTimeOffset.
                    if (!oreader["FreezeStartDate"].Equals(DBNull.Value)) frzStartDate = Convert.ToDateTime(oreader["FreezeStartDate"]);
                    if (!oreader["FreezeEndDate"].Equals(DBNull.Value)) frzEndDate = Convert.ToDateTime(oreader["FreezeEndDate"]);

                    // These nine keys are what callers read back for the chosen row. The
                    // delayed-payment branch may still overwrite MemberProductinfoId with -1.
                    oResult.Add("ProductType", selectedBaseProductType);
                    oResult.Add("MemberProductinfoId", selected_MemberProductinfoId);
                    oResult.Add("ProductStatus", selected_ProductStatus);
                    oResult.Add("TotalNoofSession", selected_TotalNoofSession);
                    oResult.Add("UnChargeablenoShow", selected_UnChargeablenoShow);
                    oResult.Add("Used", selected_Used);
                    oResult.Add("TotalUsed", selected_TotalUsed);
                    oResult.Add("TotalNoShow", selected_TotalNoShow);
                    oResult.Add("TotalBooked", selected_TotalBooked);

                    #region delayed payment purpose

                    // This is the delayed-payment shortcut. When the shortcut is enabled and the
                    // row has no positive member product id, the purpose's
                    // AllowDelayPaymentCreation flag decides by itself, and a true flag returns
                    // immediately without the status, freeze or count checks.
                    if(ValidateDelayPaymentCreation)
                    {
                        if (selected_MemberProductinfoId <= 0)
                        {
                            bool isStaff = false;
                            bool allowDelayedPaymentCreation = false;
                            MySqlParameter[] userparams = new MySqlParameter[]
                            {
                                new MySqlParameter("@userId",this.LoggedInUser),
                                new MySqlParameter("@comanyId",this.CompanyId),
                                new MySqlParameter("@tenantId",this.TenantId )
                            };

                            isStaff = Common.User_hasAccess_toTemplateAttr("DisallowManualStatusUpdate", Convert.ToInt32(this.LoggedInUser), Convert.ToInt32(this.TenantId), Convert.ToInt32(this.CompanyId));
                            MySqlParameter[] param = new MySqlParameter[] { 
                                    new MySqlParameter("@PurposeId",PurposeId),
                                };
                            // Tables[0] expects the purpose lookup to return at least one table.
                            // The null and row-count checks below guard only that table's
                            // contents.
                            DataTable otbl = ScheduleDAL.Schedule_Purpose_GetByPurposeId(param).Tables[0];

                            if (otbl != null)
                            {
                                if (otbl.Rows.Count > 0)
                                {
                                    // Testing for an empty string first keeps Convert.ToBoolean
                                    // away from DBNull, because Convert.ToString of DBNull is
                                    // empty. A string value other than True or False would still
                                    // throw FormatException.
                                    if (!string.IsNullOrEmpty(Convert.ToString(otbl.Rows[0]["AllowDelayPaymentCreation"])) &&
                                        Convert.ToBoolean(otbl.Rows[0]["AllowDelayPaymentCreation"]))
                                    {
                                        allowDelayedPaymentCreation = true;
                                    }
                                }
                            }

                            if (allowDelayedPaymentCreation)
                            {
                                // The -1 replaces the zero or negative id so callers can tell this
                                // case apart, and msg carries a marker string instead of
                                // user-facing text.
                                oResult["MemberProductinfoId"] = -1;
                                msg = "DelayPaymentCreation";
                                isSessionAvailable = true;
                                return isSessionAvailable;
                            }
                        }
                    }

                    #endregion

                    // A null status skips every check, and the row is accepted in the matching
                    // else branch.
                    if (!oreader["ProductStatus"].Equals(DBNull.Value))
                    {
                        // A suspended row gets its message here. Both branches that follow exclude
                        // SUSPENDED, so nothing more happens for this row and the loop moves on
                        // with isSessionAvailable still false.
                        if (Convert.ToByte(oreader["ProductStatus"]) == (byte)MemberProductStatus.SUSPENDED)
                        {
                            if (isapirequest)
                            {
                                // API callers get fixed English text. Page callers get the same
                                // sentence built from local resource keys, with the product type
                                // name and a trailing space added only when showBaseProductType is
                                // true.
                                msg = "Sorry! This appointment cannot be created as the " + Convert.ToString(!showBaseProductType ? "" : baseProductTypeName + " ") + "membership is currently suspended.";
                            }
                            else
                            {
                                // GetLocalResourceObject looks each key up in VirtualUrl's local
                                // resources, and the string casts require those resources to hold
                                // strings.
                                msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! This appointment cannot be created as the") + " " + Convert.ToString(!showBaseProductType ? "" : baseProductTypeName + " ") + (string)HttpContext.GetLocalResourceObject(VirtualUrl, "membership is currently suspended.");
                            }
                        }

                        // Here the row is not suspended but has no positive member product id, so
                        // it is refused with the no-membership message.
                        if (selected_MemberProductinfoId <= 0 && Convert.ToByte(oreader["ProductStatus"]) != (byte)MemberProductStatus.SUSPENDED)
                        {
                            if (isapirequest)
                            {
                                msg = "Sorry! This client does not have the " + Convert.ToString(!showBaseProductType ? "" : baseProductTypeName + " ") + "membership required for this appointment on the date selected.";
                            }
                            else
                            {
                                msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! This client does not have the") + " " + Convert.ToString(!showBaseProductType ? "" : baseProductTypeName + " ") + (string)HttpContext.GetLocalResourceObject(VirtualUrl, "membership required for this appointment on the date selected.");

                            }
                        }

                        else if (Convert.ToByte(oreader["ProductStatus"]) != (byte)MemberProductStatus.SUSPENDED)
                        {
                            // Any freeze start date refuses the row, regardless of the freeze end
                            // date or the appointment dates.
                            if (frzStartDate != null)
                            {
                                if (isapirequest)
                                {
                                    // The ternary decides the wording. When showBaseProductType is
                                    // false the text reads "created as the client's". When it is
                                    // true the text reads "updated as the client's" followed by
                                    // the product type name.
                                    msg = "Sorry! The appointment cannot be " + Convert.ToString(!showBaseProductType ? "created as the client's " : "updated as the client's " + baseProductTypeName + " ") + "membership is frozen on the date selected.";
                                }
                                else
                                {
                                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The appointment cannot be") + " " + Convert.ToString(!showBaseProductType ? (string)HttpContext.GetLocalResourceObject(VirtualUrl, "created as the clients") : (string)HttpContext.GetLocalResourceObject(VirtualUrl, "updated as the client") + baseProductTypeName + " ") + (string)HttpContext.GetLocalResourceObject(VirtualUrl, "membership is frozen on the date selected.");
                                }
                            }
                            else
                            {
                                if (selected_ProductStatus == Convert.ToByte(MemberProductStatus.SUSPENDED))
                                {
                                    if (isapirequest)
                                    {
                                        msg = "Sorry! The appointment cannot be " + Convert.ToString(!showBaseProductType ? "created as the client's " : "updated as the client's " + baseProductTypeName + " ") + "membership is currently suspended.";
                                    }
                                    else
                                    {
                                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The appointment cannot be") + " " + Convert.ToString(!showBaseProductType ? (string)HttpContext.GetLocalResourceObject(VirtualUrl, "created as the clients") : (string)HttpContext.GetLocalResourceObject(VirtualUrl, "updated as the client") + baseProductTypeName + " ") + (string)HttpContext.GetLocalResourceObject(VirtualUrl, "membership is currently suspended.");
                                    }
                                }
                                else
                                {
                                    // Duration and session-count limits apply only when
                                    // showBaseProductType is false. Otherwise an unsuspended,
                                    // unfrozen row with a product id is accepted at once.
                                    if (!showBaseProductType)
                                    {

                                        // .Value throws InvalidOperationException if StartDate or
                                        // EndDate is unset. .DateTime keeps the clock time and
                                        // drops the offset, so the difference is taken between
                                        // wall-clock times.
                                        System.DateTime dtFrom = this.StartDate.Value.DateTime;
                                        System.DateTime dtTo = this.EndDate.Value.DateTime;

                                        // Convert.ToInt32 rounds fractional minutes. For example,
                                        // 09:00 to 10:30 gives 90. A SessionDuration of 60 then
                                        // refuses the row, while 90, or a null SessionDuration
                                        // read as 0 and so unlimited, lets it go on to the session
                                        // counts.
                                        int commonDurationMins = Convert.ToInt32(dtTo.Subtract(dtFrom).TotalMinutes);
                                        int maxSessionDuration = oreader["SessionDuration"].Equals(DBNull.Value) ? 0 : Convert.ToInt32(oreader["SessionDuration"]);
                                        if (maxSessionDuration > 0 && commonDurationMins > maxSessionDuration)
                                        {
                                            // A positive XREF_ScheduleId selects the "updated"
                                            // wording, and zero or less selects "created". The
                                            // duration limit itself is the same in both cases.
                                            if(XREF_ScheduleId>0)
                                            {
                                                if (isapirequest)
                                                {
                                                    msg = "Sorry! The appointment cannot be updated as the Max Session Duration is " + Convert.ToString(oreader["SessionDuration"]) + " minutes";
                                                }
                                                else
                                                {
                                                    // No separator is added before the number in this
                                                    // concatenation, so any space between the text and
                                                    // the number has to come from the resource value.
                                                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The appointment cannot be updated as the Max Session Duration is") + Convert.ToString(oreader["SessionDuration"]) + " " + (string)HttpContext.GetLocalResourceObject(VirtualUrl, "minutes");
                                                }
                                            }
                                            else
                                            {
                                                if (isapirequest)
                                                {
                                                    msg = "Sorry! The appointment cannot be created as the Max Session Duration is " + Convert.ToString(oreader["SessionDuration"]) + " minutes";
                                                }
                                                else
                                                {
                                                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The appointment cannot be created as the Max Session Duration is") + Convert.ToString(oreader["SessionDuration"]) + " " + (string)HttpContext.GetLocalResourceObject(VirtualUrl, "minutes");
                                                }
                                            }
                                        }
                                        else if (selected_TotalUsed >= selected_TotalNoofSession)
                                        {
                                            // This branch is reached when TotalUsed is at least
                                            // TotalNoofSession, for example 10 of 10 used. Used
                                            // sessions are tested before bookings, so an exhausted
                                            // membership reports renewal rather than full booking.
                                            if (isapirequest)
                                            {
                                                msg = "Sorry! This client has used all available sessions for this purpose. The " + Convert.ToString(!showBaseProductType ? "" : baseProductTypeName + " ") + "membership must be renewed in order to create an appointment.";
                                            }
                                            else
                                            {
                                                msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! This client has used all available sessions for this purpose. The") + " " + Convert.ToString(!showBaseProductType ? "" : baseProductTypeName + " ") + (string)HttpContext.GetLocalResourceObject(VirtualUrl, "membership must be renewed in order to create an appointment.");
                                            }
                                        }
                                        else if (selected_TotalBooked >= selected_TotalNoofSession)
                                        {
                                            // For example, TotalNoofSession 10, TotalUsed 7 and
                                            // TotalBooked 10 pass the used check but land here.
                                            // This message has no resource lookup, so page callers
                                            // also receive the English text.
                                            msg = "Sorry! All available appointments for this purpose have been booked.";
                                        }
                                        else
                                        {
                                            // This is the only acceptance for a fully checked row:
                                            // it is within the duration limit, and both its used
                                            // and booked counts are below TotalNoofSession.
                                            isSessionAvailable = true;
                                        }
                                    }
                                    else
                                    {
                                        isSessionAvailable = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With a null ProductStatus, no status, freeze or count check runs and the
                        // row is accepted.
                        isSessionAvailable = true;
                    }
                }
                else
                {
                    // The row is accepted with a marker message while oResult stays empty, and
                    // IsSessionAvailable fills an empty result with zero defaults.
                    msg = "Unpaid purpose";
                    isSessionAvailable = true;
                }

                // Breaking here keeps oResult on the accepted row's values instead of a later
                // row's.
                if (isSessionAvailable) break;
            }
            // False means every row was refused, with msg holding the last refusal, or that the
            // reader had no rows.
            return isSessionAvailable;
        }


        /// <summary>
        /// Applies the same rule chain as ValidateAppointment to rows of an already loaded
        /// DataTable, so rows are indexed rather than read and remain available to the caller
        /// afterwards. It makes no Common.User_hasAccess_toTemplateAttr call before the purpose
        /// lookup, and it reads freeze dates by casting rather than converting. Return value, msg
        /// and oResult follow the same rules: the first accepted row wins, and an empty table
        /// returns false with both ref arguments unchanged.
        /// </summary>
        public bool ValidateAppointment_New(DataTable oreader, bool showBaseProductType, ref Hashtable oResult, ref string msg)
        {
            bool isSessionAvailable = false;
            int selectedBaseProductType = 0;
            int selected_MemberProductinfoId = 0;
            byte selected_ProductStatus = 0;
            short selected_TotalNoofSession = 0;
            short selected_UnChargeablenoShow = 0;
            string baseProductTypeName = "";
            bool selected_Used = false;
            short selected_TotalUsed = 0;
            short selected_TotalNoShow = 0;
            short selected_TotalBooked = 0;

            DateTimeOffset? frzStartDate = null;
            DateTimeOffset? frzEndDate = null;


            // Resource lookups in the page-caller messages need a non-empty VirtualUrl, so the
            // full-view page is used when none is set.
            if (VirtualUrl == "")
            {
                this.VirtualUrl = "~/MemberAppointmentFullView.aspx";
            }

            // An empty table never enters the loop, so the method returns false with oResult and
            // msg as passed in.
            for(int rc=0;rc<oreader.Rows.Count;rc++)
            {
                // A new Hashtable for each row keeps the Add calls free of duplicate keys and
                // leaves oResult on the last row examined.
                oResult = new Hashtable();
                frzStartDate = null;
                frzEndDate = null;

                // A zero product type goes straight to the unpaid-purpose acceptance at the bottom
                // of the loop.
                if (Convert.ToInt32(oreader.Rows[rc]["Producttype"]) != 0)
                {
                    selectedBaseProductType = Convert.ToInt32(oreader.Rows[rc]["ProductType"]);
                    selected_MemberProductinfoId = Convert.ToInt32(oreader.Rows[rc]["MemberProductinfoId"]);
                    // A null status is stored as 0 here, while the later checks test the raw
                    // column for DBNull.
                    selected_ProductStatus = oreader.Rows[rc]["ProductStatus"].Equals(DBNull.Value) ? (byte)0 : Convert.ToByte(oreader.Rows[rc]["ProductStatus"]);
                    selected_TotalNoofSession = Convert.ToInt16(oreader.Rows[rc]["TotalNoofSession"]);

                    selected_UnChargeablenoShow = Convert.ToInt16(oreader.Rows[rc]["UnChargeablenoShow"]);
                    selected_Used = Convert.ToBoolean(oreader.Rows[rc]["Used"]);
                    selected_TotalUsed = Convert.ToInt16(oreader.Rows[rc]["TotalUsed"]);
                    selected_TotalNoShow = Convert.ToInt16(oreader.Rows[rc]["TotalNoShow"]);
                    selected_TotalBooked = Convert.ToInt16(oreader.Rows[rc]["TotalBooked"]);

                    baseProductTypeName = Convert.ToString(oreader.Rows[rc]["ProductTypeName"]);
                    // The unboxing cast requires the column to hold DateTimeOffset values. A
                    // DateTime-typed column would throw InvalidCastException here, whereas the
                    // reader version converts through Convert.ToDateTime.
                    if (!oreader.Rows[rc]["FreezeStartDate"].Equals(DBNull.Value)) frzStartDate = (DateTimeOffset)oreader.Rows[rc]["FreezeStartDate"];
                    if (!oreader.Rows[rc]["FreezeEndDate"].Equals(DBNull.Value)) frzEndDate = (DateTimeOffset)oreader.Rows[rc]["FreezeEndDate"];

                    oResult.Add("ProductType", selectedBaseProductType);
                    oResult.Add("MemberProductinfoId", selected_MemberProductinfoId);
                    oResult.Add("ProductStatus", selected_ProductStatus);
                    oResult.Add("TotalNoofSession", selected_TotalNoofSession);
                    oResult.Add("UnChargeablenoShow", selected_UnChargeablenoShow);
                    oResult.Add("Used", selected_Used);
                    oResult.Add("TotalUsed", selected_TotalUsed);
                    oResult.Add("TotalNoShow", selected_TotalNoShow);
                    oResult.Add("TotalBooked", selected_TotalBooked);

                    #region delayed payment purpose

                    // This shortcut is the same as in the reader version. The first row with a
                    // non-positive member product id returns true at once when the purpose allows
                    // delayed payment.
                    if (ValidateDelayPaymentCreation)
                    {
                        if (selected_MemberProductinfoId <= 0)
                        {
                            bool allowDelayedPaymentCreation = false;

                            MySqlParameter[] param = new MySqlParameter[] { 
                                    new MySqlParameter("@PurposeId",PurposeId),
                                };
                            DataTable otbl = ScheduleDAL.Schedule_Purpose_GetByPurposeId(param).Tables[0];

                            if (otbl != null)
                            {
                                if (otbl.Rows.Count > 0)
                                {
                                    // Convert.ToString of DBNull is empty, so a null flag is
                                    // treated as false without calling Convert.ToBoolean.
                                    if (!string.IsNullOrEmpty(Convert.ToString(otbl.Rows[0]["AllowDelayPaymentCreation"])) &&
                                        Convert.ToBoolean(otbl.Rows[0]["AllowDelayPaymentCreation"]))
                                    {
                                        allowDelayedPaymentCreation = true;
                                    }
                                }
                            }

                            if (allowDelayedPaymentCreation)
                            {
                                oResult["MemberProductinfoId"] = -1;
                                msg = "DelayPaymentCreation";
                                isSessionAvailable = true;
                                return isSessionAvailable;
                            }
                        }
                    }

                    #endregion

                    // From here on, the status checks mirror the reader version. Only the column
                    // access differs.
                    if (!oreader.Rows[rc]["ProductStatus"].Equals(DBNull.Value))
                    {
                        // A suspended row is refused with this message, and both following
                        // branches exclude it.
                        if (Convert.ToByte(oreader.Rows[rc]["ProductStatus"]) == (byte)MemberProductStatus.SUSPENDED)
                        {
                            if (isapirequest)
                            {
                                msg = "Sorry! This appointment cannot be created as the " + Convert.ToString(!showBaseProductType ? "" : baseProductTypeName + " ") + "membership is currently suspended.";
                            }
                            else
                            {
                                msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! This appointment cannot be created as the") + " " + Convert.ToString(!showBaseProductType ? "" : baseProductTypeName + " ") + (string)HttpContext.GetLocalResourceObject(VirtualUrl, "membership is currently suspended.");
                            }
                        }

                        // Here the row is active but has no positive member product id, so it is
                        // refused for lacking a membership on the date.
                        if (selected_MemberProductinfoId <= 0 && Convert.ToByte(oreader.Rows[rc]["ProductStatus"]) != (byte)MemberProductStatus.SUSPENDED)
                        {
                            if (isapirequest)
                            {
                                msg = "Sorry! This client does not have the " + Convert.ToString(!showBaseProductType ? "" : baseProductTypeName + " ") + "membership required for this appointment on the date selected.";
                            }
                            else
                            {
                                msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! This client does not have the") + " " + Convert.ToString(!showBaseProductType ? "" : baseProductTypeName + " ") + (string)HttpContext.GetLocalResourceObject(VirtualUrl, "membership required for this appointment on the date selected.");

                            }
                        }

                        else if (Convert.ToByte(oreader.Rows[rc]["ProductStatus"]) != (byte)MemberProductStatus.SUSPENDED)
                        {
                            // Any freeze start date refuses the row, whatever the freeze end date
                            // is.
                            if (frzStartDate != null)
                            {
                                if (isapirequest)
                                {
                                    msg = "Sorry! The appointment cannot be " + Convert.ToString(!showBaseProductType ? "created as the client's " : "updated as the client's " + baseProductTypeName + " ") + "membership is frozen on the date selected.";
                                }
                                else
                                {
                                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The appointment cannot be") + " " + Convert.ToString(!showBaseProductType ? (string)HttpContext.GetLocalResourceObject(VirtualUrl, "created as the clients") : (string)HttpContext.GetLocalResourceObject(VirtualUrl, "updated as the client") + baseProductTypeName + " ") + (string)HttpContext.GetLocalResourceObject(VirtualUrl, "membership is frozen on the date selected.");
                                }
                            }
                            else
                            {
                                if (selected_ProductStatus == Convert.ToByte(MemberProductStatus.SUSPENDED))
                                {
                                    if (isapirequest)
                                    {
                                        msg = "Sorry! The appointment cannot be " + Convert.ToString(!showBaseProductType ? "created as the client's " : "updated as the client's " + baseProductTypeName + " ") + "membership is currently suspended.";
                                    }
                                    else
                                    {
                                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The appointment cannot be") + " " + Convert.ToString(!showBaseProductType ? (string)HttpContext.GetLocalResourceObject(VirtualUrl, "created as the clients") : (string)HttpContext.GetLocalResourceObject(VirtualUrl, "updated as the client") + baseProductTypeName + " ") + (string)HttpContext.GetLocalResourceObject(VirtualUrl, "membership is currently suspended.");
                                    }
                                }
                                else
                                {
                                    // With showBaseProductType true, the duration and count limits
                                    // are skipped and the row is accepted.
                                    if (!showBaseProductType)
                                    {

                                        System.DateTime dtFrom = this.StartDate.Value.DateTime;
                                        System.DateTime dtTo = this.EndDate.Value.DateTime;

                                        // The wall-clock minutes between StartDate and EndDate are
                                        // compared with SessionDuration. A null or zero
                                        // SessionDuration disables the limit, and 120 minutes
                                        // against a limit of 90 refuses the row.
                                        int commonDurationMins = Convert.ToInt32(dtTo.Subtract(dtFrom).TotalMinutes);
                                        int maxSessionDuration = oreader.Rows[rc]["SessionDuration"].Equals(DBNull.Value) ? 0 : Convert.ToInt32(oreader.Rows[rc]["SessionDuration"]);
                                        if (maxSessionDuration > 0 && commonDurationMins > maxSessionDuration)
                                        {
                                            // The "updated" wording is chosen when XREF_ScheduleId
                                            // is positive, and "created" otherwise.
                                            if (XREF_ScheduleId > 0)
                                            {
                                                if (isapirequest)
                                                {
                                                    msg = "Sorry! The appointment cannot be updated as the Max Session Duration is " + Convert.ToString(oreader.Rows[rc]["SessionDuration"]) + " minutes";
                                                }
                                                else
                                                {
                                                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The appointment cannot be updated as the Max Session Duration is") + Convert.ToString(oreader.Rows[rc]["SessionDuration"]) + " " + (string)HttpContext.GetLocalResourceObject(VirtualUrl, "minutes");
                                                }
                                            }
                                            else
                                            {
                                                if (isapirequest)
                                                {
                                                    msg = "Sorry! The appointment cannot be created as the Max Session Duration is " + Convert.ToString(oreader.Rows[rc]["SessionDuration"]) + " minutes";
                                                }
                                                else
                                                {
                                                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The appointment cannot be created as the Max Session Duration is") + Convert.ToString(oreader.Rows[rc]["SessionDuration"]) + " " + (string)HttpContext.GetLocalResourceObject(VirtualUrl, "minutes");
                                                }
                                            }
                                        }
                                        else if (selected_TotalUsed >= selected_TotalNoofSession)
                                        {
                                            // Sessions used up are reported before bookings: with
                                            // TotalNoofSession 5, TotalUsed 5 refuses here even if
                                            // TotalBooked is lower.
                                            if (isapirequest)
                                            {
                                                msg = "Sorry! This client has used all available sessions for this purpose. The " + Convert.ToString(!showBaseProductType ? "" : baseProductTypeName + " ") + "membership must be renewed in order to create an appointment.";
                                            }
                                            else
                                            {
                                                msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! This client has used all available sessions for this purpose. The") + " " + Convert.ToString(!showBaseProductType ? "" : baseProductTypeName + " ") + (string)HttpContext.GetLocalResourceObject(VirtualUrl, "membership must be renewed in order to create an appointment.");
                                            }
                                        }
                                        else if (selected_TotalBooked >= selected_TotalNoofSession)
                                        {
                                            // This message is plain English for both API and page
                                            // callers.
                                            msg = "Sorry! All available appointments for this purpose have been booked.";
                                        }
                                        else
                                        {
                                            // The row has passed every limit, so booking is
                                            // allowed.
                                            isSessionAvailable = true;
                                        }
                                    }
                                    else
                                    {
                                        isSessionAvailable = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A null status skips all checks and is accepted.
                        isSessionAvailable = true;
                    }
                }
                else
                {
                    // An unpaid purpose is accepted with an empty oResult for this row.
                    msg = "Unpaid purpose";
                    isSessionAvailable = true;
                }

                // Stopping at the first accepted row keeps oResult and msg on that row.
                if (isSessionAvailable) break;
            }
            return isSessionAvailable;
        }


        /// <summary>
        /// Runs the membership query for one member and validates its rows with showBaseProductType
        /// false, so the duration and session-count limits always apply. An empty query result
        /// counts as an unpaid purpose and is accepted. Before returning, the method guarantees
        /// that oResult holds all nine keys, filling them with zeros when validation left it empty.
        /// </summary>
        public bool IsSessionAvailable(int memberid, ref Hashtable oResult, ref string msg)
        {
            // These zero-valued locals are never changed and serve only as the defaults written
            // into an empty oResult.
            bool isSessionAvailable = false;
            int selectedBaseProductType = 0;
            int selected_MemberProductinfoId = 0;
            byte selected_ProductStatus = 0;
            short selected_TotalNoofSession = 0;
            short selected_UnChargeablenoShow = 0;
            bool selected_Used = false;
            short selected_TotalUsed = 0;
            short selected_TotalNoShow = 0;
            short selected_TotalBooked = 0;

            // The appointment parameter is EndDate's date part with the time at midnight, so
            // memberships are matched by day. EndDate must have a value, or .Value throws.
            MySqlParameter[] appointmentParams = new MySqlParameter[] { 
                new MySqlParameter("@MemberId",memberid),
                new MySqlParameter ("@Tenantid",this.TenantId),
                new MySqlParameter ("@Purposeid",this.PurposeId),
                new MySqlParameter("@Appointment",this.EndDate.Value.Date),
            };
            // The query receives the tran field, and the using block disposes the reader after
            // validation even when ValidateAppointment stops before reading every row.
            using (MySqlDataReader oreader = ScheduleDAL.Schedule_CanCreateAppointment_New(appointmentParams, tran))
            {
                // Checking HasRows first makes an empty result an accepted unpaid purpose, instead
                // of a false return from ValidateAppointment with no message.
                if (oreader.HasRows)
                {
                    // ValidateAppointment always assigns a new Hashtable to oResult once any row
                    // is read, so from here the caller's table is replaced.
                    isSessionAvailable = this.ValidateAppointment(oreader, false, ref oResult, ref msg);
                }
                else
                {
                    msg = "Unpaid purpose";
                    isSessionAvailable = true;
                }
            }

            // oResult is empty when the last row examined had product type zero, or when no rows
            // came back and the caller passed an empty table. The zero defaults then give callers
            // all nine keys. With no rows, the caller's own Hashtable is used, so it must not be
            // null.
            if (oResult.Count == 0)
            {
                oResult.Add("ProductType", selectedBaseProductType);
                oResult.Add("MemberProductinfoId", selected_MemberProductinfoId);
                oResult.Add("ProductStatus", selected_ProductStatus);
                oResult.Add("TotalNoofSession", selected_TotalNoofSession);
                oResult.Add("UnChargeablenoShow", selected_UnChargeablenoShow);
                oResult.Add("Used", selected_Used);
                oResult.Add("TotalUsed", selected_TotalUsed);
                oResult.Add("TotalNoShow", selected_TotalNoShow);
                oResult.Add("TotalBooked", selected_TotalBooked);
            }
            return isSessionAvailable;
        }

        /// <summary>
        /// Sends XREF_ScheduleId, TenantId and StatusId to ScheduleDAL and returns its table
        /// unchanged. All three must be set on the instance before the call.
        /// </summary>
        public DataTable ScheduleXref_Members_GetAll()
        {
            Schedule oscheduleBE = new Schedule();
            MySqlParameter[] param = new MySqlParameter[3];
            DataTable dtSchedule = new DataTable();

            param[0] = new MySqlParameter("@XREF_ScheduleId", XREF_ScheduleId);
            param[1] = new MySqlParameter("@TenantId", TenantId);
            param[2] = new MySqlParameter("@StatusId", StatusId);

            dtSchedule = ScheduleDAL.ScheduleXref_Members_GetAll(param);
            return dtSchedule;
        }

        public DataTable BlockAppointmentSlot(string mode)
        {
            Schedule oscheduleBE = new Schedule();
            MySqlParameter[] param = new MySqlParameter[8];
            DataTable dtSchedule = new DataTable();
            // .DateTime sends the wall-clock time without its offset.
            param[0] = new MySqlParameter("@StartDate", this.StartDate.Value.DateTime);
            param[1] = new MySqlParameter("@EndDate", this.EndDate.Value.DateTime);
            // A RoomId or HostUserId of 0 is sent as DBNull, so the DAL receives SQL NULL instead
            // of 0 for an unset room or host.
            param[2] = new MySqlParameter("@Room", this.RoomId == 0 ? (object)DBNull.Value : this.RoomId);
            param[3] = new MySqlParameter("@HostId", this.HostUserId == 0 ? (object)DBNull.Value : this.HostUserId);
            param[4] = new MySqlParameter("@TenantId", TenantId);
            param[5] = new MySqlParameter("@Mode", mode);
            // CreatedBy and CreatedDate are sent as @UserId and @CreatedDate.
            param[6] = new MySqlParameter("@UserId", CreatedBy);
            param[7] = new MySqlParameter("@CreatedDate", CreatedDate.Value.DateTime);

            dtSchedule = ScheduleDAL.BlockAppointmentSlot(param);
            return dtSchedule;
        }

        /// <summary>
        /// Builds the same eight parameters as BlockAppointmentSlot(mode), with the same
        /// zero-to-DBNull rule for room and host, but calls the AppointmentWith variant in
        /// ScheduleDAL.
        /// </summary>
        public DataTable BlockAppointmentSlot_Appointmentwith(string mode)
        {
            Schedule oscheduleBE = new Schedule();
            MySqlParameter[] param = new MySqlParameter[8];
            DataTable dtSchedule = new DataTable();
            param[0] = new MySqlParameter("@StartDate", this.StartDate.Value.DateTime);
            param[1] = new MySqlParameter("@EndDate", this.EndDate.Value.DateTime);
            param[2] = new MySqlParameter("@Room", this.RoomId == 0 ? (object)DBNull.Value : this.RoomId);
            param[3] = new MySqlParameter("@HostId", this.HostUserId == 0 ? (object)DBNull.Value : this.HostUserId);
            param[4] = new MySqlParameter("@TenantId", TenantId);
            param[5] = new MySqlParameter("@Mode", mode);
            param[6] = new MySqlParameter("@UserId", CreatedBy);
            param[7] = new MySqlParameter("@CreatedDate", CreatedDate.Value.DateTime);

            dtSchedule = ScheduleDAL.BlockAppointmentSlot_AppointmentWith(param);
            return dtSchedule;
        }

        /// <summary>
        /// Uses the same eight parameters again, and returns the room variant's DataSet as is
        /// rather than a single table.
        /// </summary>
        public DataSet BlockAppointmentSlot_Room(string mode)
        {
            DataSet dsSchedule = new DataSet();
            Schedule oscheduleBE = new Schedule();
            MySqlParameter[] param = new MySqlParameter[8];
            DataTable dtSchedule = new DataTable();
            param[0] = new MySqlParameter("@StartDate", this.StartDate.Value.DateTime);
            param[1] = new MySqlParameter("@EndDate", this.EndDate.Value.DateTime);
            param[2] = new MySqlParameter("@Room", this.RoomId == 0 ? (object)DBNull.Value : this.RoomId);
            param[3] = new MySqlParameter("@HostId", this.HostUserId == 0 ? (object)DBNull.Value : this.HostUserId);
            param[4] = new MySqlParameter("@TenantId", TenantId);
            param[5] = new MySqlParameter("@Mode", mode);
            param[6] = new MySqlParameter("@UserId", CreatedBy);
            param[7] = new MySqlParameter("@CreatedDate", CreatedDate.Value.DateTime);

            dsSchedule = ScheduleDAL.BlockAppointmentSlot_Room(param);
            return dsSchedule;
        }

        /// <summary>
        /// Overload for callers that build their own parameter array. The array reaches the same
        /// DAL call as BlockAppointmentSlot(mode) unchanged, so its names and values must match
        /// what that call expects.
        /// </summary>
        public DataTable BlockAppointmentSlot(MySqlParameter[] param)
        {    
            Schedule oscheduleBE = new Schedule();         
            DataTable dtSchedule = new DataTable();            

            dtSchedule = ScheduleDAL.BlockAppointmentSlot(param);
            return dtSchedule;
        }

        /// <summary>
        /// Sends only XREF_ScheduleId to the validate query and returns the whole DataSet.
        /// </summary>
        public DataSet ValiateClass()
        {
            Schedule oscheduleBE = new Schedule();
            MySqlParameter[] param = new MySqlParameter[1];
            DataSet ds = new DataSet();
            param[0] = new MySqlParameter("@XREF_ScheduleId", XREF_ScheduleId);
            ds = ScheduleDAL.Schedule_GetByXREF_ScheduleId_Validate(param);
            return ds;
        }

        /// <summary>
        /// Lists delayed-payment members for the schedule identified by XREF_ScheduleId and returns
        /// the DAL's DataSet unchanged.
        /// </summary>
        public DataSet DelaiedPaymentMemberList_GetAll()
        {
            Schedule oscheduleBE = new Schedule();
            MySqlParameter[] param = new MySqlParameter[1];
            DataSet dsClass = new DataSet();
            param[0] = new MySqlParameter("@XREF_ScheduleId", XREF_ScheduleId);
            dsClass = ScheduleDAL.DelaiedPaymentMemberList_GetAll(param);
            return dsClass;
        }

        /// <summary>
        /// Returns nothing, and the update is keyed only by XREF_ScheduleId, so that property must
        /// be set before calling.
        /// </summary>
        public void DelaiedPaymentMemberList_UpdateBookedInfo()
        {
            MySqlParameter[] param = new MySqlParameter[1];
            param[0] = new MySqlParameter("@XREF_ScheduleId", XREF_ScheduleId);
            ScheduleDAL.DelaiedPaymentMemberList_UpdateBookedInfo(param);
        }
    }
}
