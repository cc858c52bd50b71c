/*
 * Holds one lead's contact details (name, gym, mobile, email, address, creation date) as public
 * string fields that start null. It uses the same dispose pattern as Feedback, where a flag lets
 * Dispose clear fields only once.
 */
using System;

namespace AldeRix.CylaRio
{
    public class Leads:IDisposable
    {
        
        public string name=null;
        public string gymname = null;
        public string mobile = null;
        public string email = null;
        public string address = null;
        public string createddate = null;

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.gymname = null;
                    this.mobile = null;
                    this.email = null;
                    this.address = null;
                    this.createddate = null;
                }
                // Set after the first call, so a second Dispose leaves the fields untouched.
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
