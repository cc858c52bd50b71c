using System;


namespace AldeRix.QuavoLin
{
    public class EventNotificationData
    {
        /// <summary>
        /// All three channels default to on; callers must switch off the ones they do not want.
        /// </summary>
        public EventNotificationData()
        {
            SendSms = true;
            SendEmail = true;
            SendMobileNotification = true;
        }

        //Event specific information
        public EventIdentifier EventOf { get; set; }

        // Old value of the modified fields
        public object OldValue { get; set; }

        /// <summary>
        /// New value of the modified fields, paired with OldValue.
        /// </summary>
        public object NewValue { get; set; }


        public EventNotifyTo NotifyTo { get; set; }

        // Method on which Notification will be sent.
        public Boolean SendSms { get; set; }
        public Boolean SendEmail { get; set; }
        public Boolean SendMobileNotification { get; set; }
    }
}
