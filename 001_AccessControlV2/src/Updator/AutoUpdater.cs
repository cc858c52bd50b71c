using System;
using System.IO;
using System.Net;
using System.Reflection;

namespace RaltaLin.AldeRix.AccessControl_V2.Updator
{
    /// <summary>
    /// Checks the version file at ConfigURL against this program's version. The file holds the
    /// latest version on its first line and, on the second, the address of the database script that
    /// comes with it (absolute, or relative to ConfigURL). When the version is newer and AutoDownload
    /// is set, the script is saved as DBSCRIPT\Script.txt beside the program. ThreadComplete then
    /// reports whether an update arrived.
    /// </summary>
    public class AutoUpdater
    {
        public delegate void ThreadCompleteEventHandler(bool IsUpdated);
        public event ThreadCompleteEventHandler ThreadComplete;

        public bool AutoDownload { get; set; }
        /// <summary>The update delivered here is a database script, applied while the program runs.</summary>
        public bool AutoRestart { get; set; }
        public string ConfigURL { get; set; }

        public void updateThread()
        {
            bool isUpdated = false;
            try
            {
                if (!string.IsNullOrEmpty(ConfigURL))
                {
                    string[] lines;
                    using (WebClient client = new WebClient())
                    {
                        lines = client.DownloadString(ConfigURL).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                        Version latest;
                        Version current = Assembly.GetExecutingAssembly().GetName().Version;
                        if (lines.Length > 0 && Version.TryParse(lines[0].Trim(), out latest) && latest > current && AutoDownload && lines.Length > 1)
                        {
                            string scriptFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "DBSCRIPT");
                            Directory.CreateDirectory(scriptFolder);
                            client.DownloadFile(new Uri(new Uri(ConfigURL), lines[1].Trim()), Path.Combine(scriptFolder, "Script.txt"));
                            isUpdated = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                isUpdated = false;
            }
            if (ThreadComplete != null)
                ThreadComplete(isUpdated);
        }
    }
}
