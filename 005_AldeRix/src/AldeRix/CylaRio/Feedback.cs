/*
 * Holds one feedback record as public string fields: who sent it (center, company, member,
 * contact), what was said (content, images), a date and date range, and details of the sending
 * device. Every field starts null, and Dispose nulls the fields it lists once, with a flag so that
 * repeated calls do nothing.
 */
using System;

namespace AldeRix.CylaRio
{
    public class Feedback:IDisposable
    {
        public string centername = null;
        public string centerid = null;
        public string companyname = null;
        public string companyid = null;
        public string memberid = null;
        public string membername = null;
        public string feedbackcontent = null;
        public string feedbackimages = null;
        public string feedbackdate = null;
        public string feedbackdatefrom = null;
        public string feedbackdateto = null;
        public string appversion = null;
        public string MobileNo = null;
        public string OSVersion = null;
        public string Device = null;
        public string Devicemodelno = null;
        public string DeviceRAWDetails = null;
        public string emailid = null;

        #region IDisposable Support
        /// <summary>
        /// Set by the first Dispose call so that later calls skip the clearing; it is set even when
        /// disposing is false.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Fields are nulled only when Dispose is called explicitly, which passes true;
                // with false, only the flag is set.
                if (disposing)
                {
                    this.centername = null;
                    this.centerid = null;
                    this.companyname = null;
                    this.companyid = null;
                    this.memberid = null;
                    this.membername = null;
                    this.feedbackcontent = null;
                    this.feedbackimages = null;
                    this.feedbackdate = null;
                    this.feedbackdatefrom = null;
                    this.feedbackdateto = null;
                    this.MobileNo = null;
                    this.OSVersion = null;
                    this.Device = null;
                    this.Devicemodelno = null;
                    this.DeviceRAWDetails = null;
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime that this object no longer needs finalizing, because Dispose(true)
            // has already run.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
