using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using RaltaLin.AldeRix.AccessControl_V2.Updator;
using Xunit;

namespace AccessControl_V2.Tests
{
    /// <summary>The kiosk's auto-update check (App.Main starts it on its own thread).</summary>
    public class AutoUpdaterTests
    {
        /// <summary>Serves the version file and the script from 127.0.0.1 and runs one update check.</summary>
        private static bool? Check(string latestVersion, string script)
        {
            // Port 0 makes the OS pick a free port; the listener is stopped again so HttpListener
            // can bind that same port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/update/");
            server.Start();
            Thread serve = new Thread(() =>
            {
                try
                {
                    // Exactly two requests are served: the version file first, then the script
                    // file it names.
                    for (int i = 0; i < 2; i++)
                    {
                        HttpListenerContext context = server.GetContext();
                        // The version file holds the latest version on its first line and the
                        // script's file name on the second.
                        byte[] body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath.EndsWith("version.txt") ? latestVersion + "\n" + "Script.sql" : script);
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (HttpListenerException) { }
            });
            serve.IsBackground = true;
            serve.Start();

            bool? updated = null;
            AutoUpdater updater = new AutoUpdater { AutoDownload = true, ConfigURL = "http://127.0.0.1:" + port + "/update/version.txt" };
            updater.ThreadComplete += isUpdated => updated = isUpdated;
            // updateThread runs on this thread, so ThreadComplete has set the result by the time
            // it returns.
            updater.updateThread();
            server.Close();
            return updated;
        }

        [Fact]
        public void NewerVersionDeliversTheDatabaseScriptAndAnOlderOneNothing()
        {
            string scriptFile = Path.Combine(Path.GetDirectoryName(typeof(AutoUpdater).Assembly.Location), "DBSCRIPT", "Script.txt");
            if (File.Exists(scriptFile)) File.Delete(scriptFile);
            Version current = typeof(AutoUpdater).Assembly.GetName().Version;

            // An equal version is not newer, so no update is reported and no script file may
            // appear.
            Assert.False(Check(current.ToString(), "/*2.0*/"));
            Assert.False(File.Exists(scriptFile));

            Assert.True(Check(new Version(current.Major + 1, 0, 0, 0).ToString(), "/*2.0*/\nAC_Users.Logon.text(50)"));
            Assert.Equal("/*2.0*/\nAC_Users.Logon.text(50)", File.ReadAllText(scriptFile));
            File.Delete(scriptFile);
        }
    }
}
