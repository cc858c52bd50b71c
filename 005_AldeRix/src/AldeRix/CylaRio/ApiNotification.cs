using System;

namespace AldeRix.CylaRio
{
    /// <summary>
    /// Only strings are held, so disposing just drops these references; the public fields stay
    /// readable afterwards and return null.
    /// </summary>
    public class ApiNotification : IDisposable
    {
      public string memberid;
      public string topicarn;
      public string applicationarn;
      public string platformendpointarn;
      public string createddate;
      public string mobileno;
      public string subject;
      public string message;
      #region IDisposable Support
      private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
          if (!disposedValue)
          {
            if (disposing)
            {
              memberid = null;
              topicarn = null;
              applicationarn = null;
              platformendpointarn = null;
              memberid = null;
              createddate = null;
              mobileno = null;
              subject = null;
              message = null;
            }

            // This is set even when disposing is false, so a later Dispose() call will not clear
            // the fields.
            disposedValue = true;
          }
        }

      // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
          // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
          GC.SuppressFinalize(this);
        }
        #endregion
    }
}
