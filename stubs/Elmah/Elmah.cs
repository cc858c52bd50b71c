// Stand-in for the ELMAH error-logging library (Elmah.XmlFileErrorLog and Elmah.Error), which
// NuGet does not serve: only the members 006's FFErrorLog calls. Each logged error is written as
// one XML file into the log folder, and its new id is returned.
using System;
using System.IO;
using System.Xml;

namespace Elmah
{
    public class Error
    {
        public Error(Exception e)
        {
            Exception = e;
            // Type and Message come from the outer exception. ELMAH takes them from the innermost
            // (base) exception.
            Type = e.GetType().FullName;
            Message = e.Message;
            Detail = e.ToString();
            Time = DateTime.Now;
            HostName = Environment.MachineName;
        }

        public Exception Exception { get; private set; }
        public string Type { get; private set; }
        public string Message { get; private set; }
        public string Detail { get; private set; }
        public DateTime Time { get; private set; }
        public string HostName { get; private set; }
    }

    public class XmlFileErrorLog
    {
        private readonly string logPath;

        public XmlFileErrorLog(string logPath)
        {
            if (string.IsNullOrEmpty(logPath))
                throw new ArgumentException("The error log folder is not set.", "logPath");
            this.logPath = logPath;
        }

        public string ApplicationName { get; set; }

        public string Log(Error error)
        {
            Directory.CreateDirectory(logPath);
            string id = Guid.NewGuid().ToString();
            string file = Path.Combine(logPath, "error-" + error.Time.ToUniversalTime().ToString("yyyy-MM-ddHHmmssZ") + "-" + id + ".xml");
            using (XmlWriter w = XmlWriter.Create(file))
            {
                w.WriteStartElement("error");
                w.WriteAttributeString("errorId", id);
                w.WriteAttributeString("application", ApplicationName ?? "");
                w.WriteAttributeString("host", error.HostName);
                w.WriteAttributeString("type", error.Type);
                w.WriteAttributeString("message", error.Message);
                w.WriteAttributeString("time", error.Time.ToUniversalTime().ToString("o"));
                w.WriteAttributeString("detail", error.Detail);
                w.WriteEndElement();
            }
            return id;
        }
    }
}
