/*
 * Dispatches notifications for one or more events according to each event's EventOf value. The
 * constructor that was called decides the source: a single event or a list. SendNotifications
 * walks that source and calls the handler for each recognised event; ClassCancelled is the only
 * event with a handler. That handler reads the cancelled-class mobile template from the data layer
 * and takes the notification text from its first row.
 */
using AldeRix.CylaRio.Api;
using AldeRix.VelneVik;
using PRITANIX;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;


namespace AldeRix.QuavoLin
{
    /// <summary>
    /// Built with either a single event or a list; SendNotifications dispatches the single
    /// event, or each event of the list when no single event was given.
    /// </summary>
    public class EventNotification
    {
        /// <summary>
        /// Only one of these two fields is set, by whichever constructor ran; the other stays null.
        /// </summary>
        private EventNotificationData EventData;
        private List<EventNotificationData> ListOfEventData;


        public EventNotification(EventNotificationData EventData)
        {
            this.EventData = EventData;
        }

        public EventNotification(List<EventNotificationData> ListOfEventData)
        {
            this.ListOfEventData = ListOfEventData;
        }

        public Response SendNotifications()
        {
            Response rsp = new Response();
            try
            {
                // A non-null single event takes priority over the list. If both are null, the
                // foreach throws NullReferenceException, which is caught and rethrown.
                List<EventNotificationData> events = EventData != null ? new List<EventNotificationData> { EventData } : ListOfEventData;
                foreach (EventNotificationData data in events)
                {
                    switch (data.EventOf)
                    {
                        case EventIdentifier.ClassCancelled:
                            // rsp is overwritten on each match, so the method returns the result
                            // of the last ClassCancelled event. With no such event, the fresh,
                            // empty Response comes back.
                            rsp = SendNotifications_ClassCancelled();
                            break;

                        // Events other than ClassCancelled are skipped without any response.
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return rsp;
        }

        private Response SendNotifications_ClassCancelled()
        {
            Response rsp = new Response();
            try
            {
                //get template information
                MySqlParameter[] p = new MySqlParameter[] { };
                DataSet ds_template = AldeRix.VelneVik.EventNotification.MobileNotification_Template_CancelledClass_Get(p);
                // This guards against a missing table or an empty result; only the notification
                // column of the first row is read.
                if (ds_template.Tables.Count > 0 && ds_template.Tables[0].Rows.Count > 0)
                {
                    DataRow dr_template = ds_template.Tables[0].Rows[0];
                    string templateMessage = Convert.ToString(dr_template["notification"]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return rsp;
        }
    }
}
