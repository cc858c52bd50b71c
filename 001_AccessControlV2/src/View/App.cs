/*
 * Starts and runs the desktop application. Before the WPF application object exists, Main allows
 * only one running instance and prepares the Access database file: it sets the password, compacts
 * the file after taking a backup, creates the file from a template when it is missing, checks the
 * connection and applies schema scripts. Meanwhile an updater runs on its own thread and applies
 * the script again when it finishes. The App constructor merges styles and calls Run, which drives
 * OnStartup. OnStartup shows a splash screen on a separate STA thread, loads a UI culture from the
 * database, checks the server time to either open the menu windows or demand an offline sign-in,
 * and sets up the device SDK context that OnExit releases. Shared state lives in
 * ApplicationVariables, which most branches read to choose which windows to show and whether to
 * show error boxes.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using AccessControl_V2.Controls;
using AccessControl_V2.Helpers;
using AccessControl_V2.View;
using AccessControl_V2_Controller;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;
using Suprema;
using RaltaLin.AldeRix.AccessControl_V2.Updator;

namespace AccessControl_V2.View
{
    /// <summary>
    /// The Application subclass. Main builds exactly one instance, and its constructor does not
    /// return until the application shuts down, because it calls Run.
    /// </summary>
    class App : Application
    {
        /// <summary>
        /// Menu windows created by configureWindow. winMember stays null unless the screen option
        /// asks for both views, and winMember_Loaded copies state from winStaff into it.
        /// </summary>
        private WinMaster winStaff;
        private WinMaster winMember;
        /// <summary>
        /// Splash-screen thread started in OnStartup. It is aborted when the server time check
        /// gives no time, or when the staff window finishes loading.
        /// </summary>
        private Thread thread;
        /// <summary>
        /// Connection string from application settings, read only by getCurrentCulture. The other
        /// database work uses the shared connection helpers.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return AccessControl_V2.Properties.Settings.Default.ConnectionString;
            }
        }
        /// <summary>
        /// STAThread is needed because WPF windows and message boxes are created on this thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            
            // Counts the processes with this executable's process name. The current process counts
            // as one, so a count above one means another copy is running, and nothing else starts.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
            {
                MessageBox.Show("Application already running. Only one instance of this application is allowed");
            }
            else
            {
                // A non-empty DatabaseDirectory setting places the DB folder there; otherwise the
                // folder next to the executable is used. SetDatabasePassword must come first
                // because it opens the file exclusively (Share Deny Read|Share Deny Write) without
                // a password. Compaction then opens the file with the password.
                if (ConfigurationManager.AppSettings["DatabaseDirectory"].ToString() != "" && ConfigurationManager.AppSettings["DatabaseDirectory"].ToString() != null)
                {
                    string DB_Path = ConfigurationManager.AppSettings["DatabaseDirectory"].ToString();
                    App.SetDatabasePassword("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DB_Path + "\\DB\\AccessControl_V2.mdb;Mode=Share Deny Read|Share Deny Write");
                    //COM-DLL compacting
                    App.CompactAccessDB("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DB_Path + "\\DB\\AccessControl_V2.mdb;Jet OLEDB:Database Password=YOUR_DB_PASSWORD", "AccessControl_V2.mdb", DB_Path);
                }
                else
                {
                    string databaseFilePath = System.Windows.Forms.Application.StartupPath;
                    App.SetDatabasePassword("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + databaseFilePath + "\\DB\\AccessControl_V2.mdb;Mode=Share Deny Read|Share Deny Write");
                    //COM-DLL compacting
                    App.CompactAccessDB("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + databaseFilePath + "\\DB\\AccessControl_V2.mdb;Jet OLEDB:Database Password=YOUR_DB_PASSWORD", "AccessControl_V2.mdb", databaseFilePath);
                }
                // Runs after compaction, so a missing database is copied from the template and its
                // connection is checked before scripts run or windows open.
                CheckifDbExist();
                #region * Auto Update *
                // The updater downloads and restarts the application by itself. Its thread is a
                // foreground thread, so the process stays alive until that thread ends.
                // ThreadComplete calls DataUpdateCompleted with a flag saying whether an update
                // was installed.
                RaltaLin.AldeRix.AccessControl_V2.Updator.AutoUpdater su = new RaltaLin.AldeRix.AccessControl_V2.Updator.AutoUpdater();
                su.AutoDownload = true;
                su.AutoRestart = true;
                su.ConfigURL = Convert.ToString(ConfigurationManager.AppSettings["AutoUpdateVersionURL"]);
                System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(su.updateThread));
                t.IsBackground = false;

                su.ThreadComplete += new RaltaLin.AldeRix.AccessControl_V2.Updator.AutoUpdater.ThreadCompleteEventHandler(DataUpdateCompleted);
                t.Start();
                #endregion
                // The check looks in the executable's DBSCRIPT folder. ExecuteAutoUpdateScript
                // with false reads the script from the database directory's DBSCRIPT folder
                // instead. The two are the same when DatabaseDirectory is empty.
                var execAssembly = Assembly.GetEntryAssembly();
                string updateFilePath = System.IO.Path.GetDirectoryName(execAssembly.Location) + "\\DBSCRIPT\\Script.txt";
                if (File.Exists(updateFilePath))
                {
                    ExecuteAutoUpdateScript(false);
                }
                Helpers.Common.CreateFFImages_Directory();
                Helpers.Common.BindGlobalVariables();
                // Constructing App blocks in Run until shutdown; all later work happens through
                // OnStartup and the event handlers.
                new App();
            }

        }

        /// <summary>
        /// Handler for the updater's ThreadComplete event. With IsUpdated true, the newly delivered
        /// script is first moved into the database directory and then applied. Errors show a
        /// message box unless the screen option contains "No".
        /// </summary>
        public static void DataUpdateCompleted(bool IsUpdated)
        {
            try
            {
                ExecuteAutoUpdateScript(IsUpdated);
            }
            catch (Exception ex)
            {
                if (!ApplicationVariables.ScreenOption.Contains("No")) MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Splash window owned by the splash thread's dispatcher, not by the UI thread.
        /// </summary>
        SplashScreen splc = null;
        /// <summary>
        /// Read by configureWindow; when true, the staff window's Loaded event aborts the splash
        /// thread.
        /// </summary>
        bool isOnline = true;
        /// <summary>
        /// Offline verification dialog. OnStartup replaces it with a fresh instance before showing
        /// it, and btnVerify_Click reads its text boxes.
        /// </summary>
        OfflineVerifyTimePopUp offlineverifier = new OfflineVerifyTimePopUp();
        /// <summary>
        /// Second splash window, shown on the UI thread as the owner of the verification dialog
        /// while no server time is available.
        /// </summary>
        SplashScreen offlinesc = null;
        List<string> ErrorList = new List<string>();

        /// <summary>
        /// The handlers are attached before Run so that exceptions during startup are caught. The
        /// style dictionaries are merged before any window is created so their resources resolve.
        /// Run returns only at shutdown. A failure here shows a message only when ScreenOption is
        /// set and does not contain "No".
        /// </summary>
        public App()
        {
            Dispatcher.UnhandledException += OnDispatcherUnhandledException;
            try
            {

                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("..\\Style\\generic.xaml", UriKind.Relative) });
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("..\\Style\\Dictionary.xaml", UriKind.Relative) });
                this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
                this.SessionEnding += new SessionEndingCancelEventHandler(App_SessionEnding);
                Run();
            }
            catch (Exception ex)
            {
                if (ApplicationVariables.ScreenOption != null)
                {
                    if (!ApplicationVariables.ScreenOption.Contains("No")) MessageBox.Show(ex.ToString());
                }
            }

        }

        /// <summary>
        /// Shows only the exception message and marks the exception handled, so the dispatcher
        /// keeps running instead of ending the application.
        /// </summary>
        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            string errorMessage = string.Format("An unhandled exception occurred: {0}", e.Exception.Message);
            MessageBox.Show(errorMessage, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            e.Handled = true;
        }
        
        private void App_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            
        }

        /// <summary>
        /// Second dispatcher exception handler. It also marks the exception handled, shows the full
        /// event details when the screen option permits, and then always shows a short error box.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            if (ApplicationVariables.ScreenOption != null)
            {
                if (!ApplicationVariables.ScreenOption.Contains("No")) MessageBox.Show(e.ToString(), "Unhandled Exception");
            }
            string errorMessage = string.Format("So sorry that something went wrong.  The error was: [{0}]", e.Exception.Message);
            MessageBox.Show(errorMessage, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Last-chance handler for exceptions on any thread, including the splash and updater
        /// threads. It can only report, not keep the process alive, and it reports nothing when
        /// ScreenOption is null or contains "No".
        /// </summary>
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            
            Exception ex = e.ExceptionObject as Exception;
            if (ApplicationVariables.ScreenOption != null)
            {
                if (!ApplicationVariables.ScreenOption.Contains("No")) MessageBox.Show(ex.ToString(), "Uncaught Thread Exception", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Called by Run, with the steps in a set order. The splash comes first so something shows
        /// while the database and server are queried. The culture comes next so string resources
        /// are loaded before any menu window. Then the windows are chosen, and last the device SDK
        /// context is created, which OnExit releases.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                #region Handle Thread Exception

                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(this.CurrentDomain_UnhandledException);
                #endregion *
                // The splash needs its own STA thread and dispatcher loop so it keeps painting
                // while the UI thread blocks on database and server calls. Dispatcher.Run keeps
                // this thread alive until it is aborted.
                thread = new Thread(() =>
                {
                    try
                    {
                        splc = new SplashScreen();
                        // Show is queued on the splash dispatcher and runs once Dispatcher.Run
                        // starts its loop.
                        splc.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => splc.Show()));
                        System.Windows.Threading.Dispatcher.Run();
                    }
                    catch (ThreadAbortException tex)
                    {
                        // Aborts raised through the thread field arrive here. A
                        // ThreadAbortException is raised again at the end of the catch unless
                        // ResetAbort is called.
                        if (tex.Message != null)
                        {
                            thread.Abort();
                        }
                        else
                        {
                            Thread.ResetAbort();
                        }
                    }
                });
                // WPF windows need a single-threaded apartment, and the apartment state must be
                // set before Start.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                
                ResourceDictionary dict = new ResourceDictionary();

                // The culture code picks the resource file and sets date and number formatting for
                // the UI thread. For example, "en-US" loads
                // ..\Resources\StringResources.en-US.xaml. A code that CultureInfo does not know
                // throws, which lands in the catch below.
                string culture = getCurrentCulture();
                dict.Source = new Uri("..\\Resources\\StringResources." + culture + ".xaml", UriKind.Relative);
                Thread.CurrentThread.CurrentCulture = new CultureInfo(Convert.ToString(culture));
                Application.Current.Resources.MergedDictionaries.Add(dict);

                // Proxy for the remote service, shared through GetInstance.
                AC_ProxyContainer ac_Obj = AC_ProxyContainer.GetInstance();

                #region * business logic *
                // The server time is fetched only while ServerDateTime is still unset. If it was
                // already set, no window is configured here.
                if (ApplicationVariables.ServerDateTime == DateTime.MinValue)
                {
                    if (ApplicationVariables.TenantId != 0 && ApplicationVariables.MachineId != 0)
                    {
                        // Asks the service for the current time in the tenant's time zone and
                        // records which host answered.
                        string[] time = ac_Obj.GetServerTimeBytimeZone(ApplicationVariables.TenantId, ApplicationVariables.MachineId);
                        ApplicationVariables.ServerConnectedTo = ac_Obj.IP_Host;
                        // time[1] holds the server time; the length is checked before it is
                        // indexed.
                        if (time != null && time.Length > 1 && time[1] != null)
                        {
                            DateTime srverTime = Convert.ToDateTime(time[1]);
                            // Rebuilt from its parts so that only whole seconds are kept and any
                            // fraction of a second is dropped.
                            ApplicationVariables.ServerDateTime = new DateTime(srverTime.Year, srverTime.Month, srverTime.Date.Day, srverTime.Hour, srverTime.Minute, srverTime.Second);
                            ApplicationVariables.IsServerTime = true;
                            // Clearing the offline fields marks this session as running on server
                            // time, not on a manually verified local time.
                            ApplicationVariables.OfflineVerifiedTime = null;
                            ApplicationVariables.VerifiedComments = string.Empty;
                            configureWindow();
                        }
                        else
                        {
                            // No usable server time, so the splash thread is stopped before a
                            // dialog opens on this thread.
                            thread.Abort();
                            // With a screen option containing "No", the menus open without the
                            // offline sign-in. Otherwise the user must verify against the local
                            // user table.
                            if (ApplicationVariables.ScreenOption.Contains("No"))
                            {
                                configureWindow();
                            }
                            else
                            {
                                // ShowDialog blocks OnStartup until the dialog closes, so the SDK
                                // setup below waits for the sign-in. btnVerify_Click opens the
                                // menus; btnClose_Click ends the process.
                                offlinesc = new SplashScreen();
                                offlinesc.Show();
                                offlineverifier = new OfflineVerifyTimePopUp();
                                offlineverifier.Owner = offlinesc;
                                offlineverifier.btnVerify.Click += new RoutedEventHandler(btnVerify_Click);
                                offlineverifier.btnClose.Click += new RoutedEventHandler(btnClose_Click);
                                offlineverifier.ShowDialog();
                            }
                        }
                    }
                    else
                    {
                        // With a zero tenant or machine id, no server call is made and
                        // configureWindow decides from status and tenant id alone. For example,
                        // tenant 0 leads to the setup screen.
                        configureWindow();
                    }

                }

                #endregion * business logic *
                #region * SDK Initialization *

                // The device SDK context is stored globally for device calls elsewhere and is
                // released in OnExit.
                GlobleVariables.SdkContext = API.BS2_AllocateContext();
                API.BS2_Initialize(GlobleVariables.SdkContext);

                #endregion *
            }
            catch (Exception ex)
            {
                if (ApplicationVariables.ScreenOption != null)
                {
                    if (!ApplicationVariables.ScreenOption.Contains("No")) MessageBox.Show(ex.ToString());
                }
            }

        }


        /// <summary>
        /// Releases the SDK context and writes a final sync progress entry holding the session's
        /// server time in the format dd-MMM-yyyy HH:mm.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            API.BS2_ReleaseContext(GlobleVariables.SdkContext);
            AccessControl_V2_Wrapper wrapper = new AccessControl_V2_Wrapper();
            wrapper.Update_SyncProgressData(false, string.Empty, ApplicationVariables.ServerDateTime.ToString("dd-MMM-yyyy HH:mm"));
        }
        /// <summary>
        /// Picks the windows from ApplicationVariables and shows them on the UI thread through
        /// continuations of an empty task.
        /// </summary>
        private void configureWindow()
        {
            #region * Window Configuration *
            // Choice order: a disabled machine with a tenant gets machineDisabled, and no tenant
            // gets tenant setup. Otherwise, a staff-only option (empty, "only staff view" in any
            // letter case, or containing "No") opens only the staff menu, and any other option
            // opens both staff and member menus.
            if (!ApplicationVariables.Status && ApplicationVariables.TenantId != 0)
            {
                winStaff = new WinMaster("View/machineDisabled.xaml", false, false);
            }
            else if (ApplicationVariables.TenantId == 0)
            {
                winStaff = new WinMaster("View/tenants_setup.xaml", false, false);
            }
            else
            {
                if (string.IsNullOrEmpty(ApplicationVariables.ScreenOption) || ApplicationVariables.ScreenOption.ToLower() == "only staff view" || ApplicationVariables.ScreenOption.Contains("No"))
                {
                    winStaff = new WinMaster("View/Staff_menu.xaml", false, true);
                    winStaff.CurrentDT = ApplicationVariables.ServerDateTime;
                }
                else
                {
                    winStaff = new WinMaster("View/Staff_menu.xaml", false, true);
                    winMember = new WinMaster("View/Member_Menu.xaml", true, false);
                }
            } 
            #endregion

            // The task body is empty; it only acts as the antecedent. The window setup runs in
            // continuations posted to the UI thread's synchronization context, which is captured
            // here while on the UI thread.
            Task loaderTask = new Task(() =>
            {

            }, TaskCreationOptions.LongRunning);

            //update the ui in continuawith
            loaderTask.ContinueWith(t =>
            {
                // The splash thread is aborted only after the staff window has loaded, so the
                // splash stays visible until the menu appears.
                if (isOnline)
                {
                    winStaff.Loaded += delegate(object sender, RoutedEventArgs args)
                    {
                        if (thread != null)
                        {
                            thread.Abort();
                        }
                    };

                }

                // The staff window becomes MainWindow in every branch, including the setup and
                // disabled screens.
                this.MainWindow = winStaff;

                winStaff.Title = "Menu- Staff View";
                winStaff.Tag = "staffmenu";
                winStaff.Width = 1030;
                winStaff.Height = 740;
                winStaff.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                winStaff.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                winStaff.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                winStaff.Show();

            }, TaskScheduler.FromCurrentSynchronizationContext());
            // The member continuation is registered only when the member window was created. Both
            // continuations are attached before Start, so neither is missed.
            if (winMember != null)
            {
                loaderTask.ContinueWith(t =>
                {
                    winMember.Title = "Menu- Member View";
                    winMember.Tag = "membermenu";
                    winMember.appmtmemberstaffattd.Visibility = Visibility.Collapsed;
                    // winMember_Loaded copies values from the staff window, so it relies on
                    // winStaff having been built above.
                    winMember.Loaded += new RoutedEventHandler(winMember_Loaded);
                    winMember.Width = 510;
                    winMember.Height = 728;
                    winMember.Left = 0;
                    winMember.Top = 0;
                    winMember.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    winMember.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    winMember.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                    winMember.Show();

                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            // Starting the empty task triggers the registered continuations.
            loaderTask.Start();



        }
        /// <summary>
        /// The checks run in order: empty username, empty password, then the hashed password
        /// against the local table. Each failure shows a message only when the screen option lacks
        /// "No", and the dialog stays open for another try.
        /// </summary>
        private void btnVerify_Click(object sender, RoutedEventArgs e)
        {
            ErrorList.Clear();
            if (offlineverifier.txtusername.Text == string.Empty)
            {
                if (!ApplicationVariables.ScreenOption.Contains("No")) MessageBox.Show("Please provide username", "Authentication");
            }
            else if (offlineverifier.txtpassword.Password == string.Empty)
            {
                if (!ApplicationVariables.ScreenOption.Contains("No")) MessageBox.Show("Please provide password", "Authentication");
            }
            else if (isOfflineAuthorized(offlineverifier.txtusername.Text, Encrypt(offlineverifier.txtpassword.Password)))
            {

                // On success, the local clock takes the place of server time and is also recorded
                // as the offline verification time, together with the user's comment, before the
                // menus are built.
                offlineverifier.DialogResult = false;
                ApplicationVariables.VerifiedComments = offlineverifier.txtcomment.Text;
                ApplicationVariables.ServerDateTime = DateTime.Now;
                ApplicationVariables.OfflineVerifiedTime = DateTime.Now;
                offlineverifier.Close();
                configureWindow();
                // When the first open window carries the title "splashscreen", it is closed and
                // the first CustomWin is flagged through IsHit.
                if (Application.Current.Windows.OfType<Window>().ElementAt(0).Title == "splashscreen")
                {
                    Application.Current.Windows.OfType<Window>().ElementAt(0).Close();
                    Application.Current.Windows.OfType<CustomWin>().ElementAt(0).IsHit = true;
                }
            }
            else
            {
                if (!ApplicationVariables.ScreenOption.Contains("No")) MessageBox.Show("Incorrect username & password", "Authentication");
            }
        }

        /// <summary>
        /// Returns the Base64 text of the SHA-256 hash of the password's UTF-16 little-endian bytes
        /// (Encoding.Unicode). That is 32 bytes, so always 44 characters, the form compared against
        /// AC_Users.password. On an error it returns an empty string.
        /// </summary>
        private string Encrypt(string password)
        {
            string hashedpassword = string.Empty;
            SHA256Managed sha256 = null;
            try
            {
                byte[] hashedDataBytes = System.Text.Encoding.Unicode.GetBytes(password);
                sha256 = new SHA256Managed();
                sha256.Initialize();
                hashedDataBytes = sha256.ComputeHash(hashedDataBytes);
                hashedpassword = Convert.ToBase64String(hashedDataBytes);
            }
            catch (Exception ex)
            {
                if (!ApplicationVariables.ScreenOption.Contains("No")) MessageBox.Show(ex.ToString());
            }
            finally
            {
                if (sha256 != null)
                {
                    sha256.Clear();
                    sha256 = null;
                }
            }
            return hashedpassword;
        }
        /// <summary>
        /// Ends the process at once with exit code 0, including the foreground updater thread,
        /// without opening any menu.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// Looks up the user id for the logon and the already hashed password. The id is stored in
        /// ApplicationVariables.OfflineAdminID, and the result is true when the id is not 0.
        /// ExecuteScalar gives null when no row matches, and Convert.ToInt32 turns null into 0, so
        /// a wrong login returns false.
        /// </summary>
        public bool isOfflineAuthorized(string username, string password)
        {
            using (OleDbConnection con = AccessControl_V2_Controller.Common.Common.getOleDbConnection())
            {
                con.Open();
                AC_Users users = new AC_Users();
                OleDbCommand cmd = new OleDbCommand();
                cmd.CommandText = "SELECT TOP 1 Userid FROM AC_Users WHERE Logon = @Logon AND password = @password";
                // OLE DB binds parameters by position, not by name, so they must be added in the
                // order they appear in the SQL.
                cmd.Parameters.AddWithValue("@Logon", username);
                cmd.Parameters.AddWithValue("@password", password);
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Connection = con;
                ApplicationVariables.OfflineAdminID = Convert.ToInt32(cmd.ExecuteScalar());
                cmd.Dispose();
                con.Close();
                con.Dispose();
                return true ? ApplicationVariables.OfflineAdminID != 0 : false;
            }

        }
        /// <summary>
        /// Runs only when DBSCRIPT\PasswordScript.txt exists under the database directory. The file
        /// acts as a one-time flag and is deleted in finally whether or not the statement
        /// succeeded, so the password change is tried once.
        /// </summary>
        public static void SetDatabasePassword(string connection)
        {
            string execPath = "";
            if (ConfigurationManager.AppSettings["DatabaseDirectory"].ToString() != "" && ConfigurationManager.AppSettings["DatabaseDirectory"].ToString() != null)
            {
                execPath = ConfigurationManager.AppSettings["DatabaseDirectory"].ToString();

            }
            else
            {
                var execAssembly = Assembly.GetEntryAssembly();
                execPath = System.IO.Path.GetDirectoryName(execAssembly.Location);
            }
            string updateFilePath = execPath + "\\DBSCRIPT\\PasswordScript.txt";
            string line = string.Empty;
            if (File.Exists(updateFilePath))
            {
                // The connection string from Main opens the file exclusively and without a
                // password, which Jet requires for ALTER DATABASE PASSWORD. The statement's second
                // argument, null, states that the database had no password before.
                OleDbConnection conn1 = new OleDbConnection(connection);

                try
                {
                    conn1.Open();
                    var cmd = new OleDbCommand();
                    cmd.Connection = conn1;
                    int res = 0;
                    string cmdStmt = string.Empty;
                    cmdStmt = "ALTER DATABASE PASSWORD YOUR_DB_PASSWORD null";
                    res = ExecuteStatement(cmd, cmdStmt);
                }
                catch (System.Exception)
                {
                    if (conn1 != null)
                    {
                        conn1.Close();
                        conn1.Dispose();
                    }
                }
                finally
                {
                    if (File.Exists(updateFilePath))
                        {
                            File.Delete(updateFilePath);
                        }
                    if (conn1 != null)
                    {
                        conn1.Close();
                        conn1.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Makes the member window mirror the staff window. Two-way bindings keep the current date
        /// text, the connection status Tag and the loading indicator's visibility in step with the
        /// staff window. The logo, names, loader image and last sync date are copied once at load
        /// and do not follow later changes.
        /// </summary>
        private void winMember_Loaded(object sender, RoutedEventArgs e)
        {
            Binding datetext = new Binding();
            datetext.Source = winStaff.txtcurrentdate;
            datetext.Path = new System.Windows.PropertyPath("Text");
            datetext.Mode = System.Windows.Data.BindingMode.TwoWay;
            winMember.txtcurrentdate.SetBinding(TextBlock.TextProperty, datetext);

            Binding connectionstatus = new Binding();
            connectionstatus.Source = winStaff.lblConnectionStatus;
            connectionstatus.Path = new System.Windows.PropertyPath("Tag");
            connectionstatus.Mode = System.Windows.Data.BindingMode.TwoWay;
            winMember.lblConnectionStatus.SetBinding(TextBlock.TagProperty, connectionstatus);

            

            Binding ctlVisibility = new Binding();
            ctlVisibility.Source = winStaff.ctlloading;
            ctlVisibility.Path = new System.Windows.PropertyPath("Visibility");
            ctlVisibility.Mode = System.Windows.Data.BindingMode.TwoWay;
            winMember.ctlloading.SetBinding(UIElement.VisibilityProperty, ctlVisibility);

            winMember.imgLoader.ImageLocation = winStaff.imgLoader.ImageLocation;
            winMember.txtcompanyname.Text = winStaff.txtcompanyname.Text;
            winMember.txtfriendlyname.Text = winStaff.txtfriendlyname.Text;
            winMember.imgLogo.Source = winStaff.imgLogo.Source;
            winMember.Last_Sync_Date = winStaff.Last_Sync_Date;
        }
        /// <summary>
        /// Reads Localization from the active tenant configuration rows; with several active rows,
        /// the last one read wins. A missing row or a database error leaves the default "en-US".
        /// </summary>
        private string getCurrentCulture()
        {
            string resourceCulture = "en-US";
            OleDbConnection con = new OleDbConnection(ConnectionString);
            try
            {

                con.Open();
                OleDbCommand cmd = new OleDbCommand();
                cmd.CommandText = "Select Ac_AuthMachineTenantConfig.Localization FROM Ac_AuthMachineTenantConfig where Status = True";
                cmd.CommandType = CommandType.Text;
                cmd.Connection = con;
                OleDbDataReader reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        resourceCulture = Convert.ToString(reader["Localization"]);
                    }
                    reader.Close();
                }
                cmd.Dispose();
            }
            catch (Exception ex)
            {
                if (ApplicationVariables.ScreenOption != null)
                {
                    if (!ApplicationVariables.ScreenOption.Contains("No")) MessageBox.Show(ex.Message);
                }
            }
            finally
            {
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                }
            }
            // Covers a Localization value that is empty or DBNull, which Convert.ToString turns
            // into an empty string.
            if (string.IsNullOrEmpty(resourceCulture))
            {
                return "en-US";
            }
            return resourceCulture;
        }
        static bool IsUpdated = false;
        /// <summary>
        /// Makes sure the database file exists and can be opened. An existing file is never
        /// overwritten; a missing one is copied from DbTemplate when the template exists.
        /// </summary>
        public static void CheckifDbExist()
        {
            try
            {
                string execPath = "";
                if (ConfigurationManager.AppSettings["DatabaseDirectory"].ToString() != "" && ConfigurationManager.AppSettings["DatabaseDirectory"].ToString() != null)
                {
                    execPath = ConfigurationManager.AppSettings["DatabaseDirectory"].ToString();

                }
                else
                {
                    var execAssembly = Assembly.GetEntryAssembly();
                    execPath = System.IO.Path.GetDirectoryName(execAssembly.Location);
                }
                string dbpath = execPath + "\\DB";
                if (!System.IO.Directory.Exists(dbpath))
                {
                    System.IO.Directory.CreateDirectory(dbpath);
                }
                if (!System.IO.File.Exists(dbpath + "\\AccessControl_V2.mdb"))
                {
                    string newDbFile = execPath + "\\DbTemplate\\AccessControl_V2.mdb";
                    if (System.IO.File.Exists(newDbFile))
                    {
                        System.IO.File.Copy(newDbFile, dbpath + "\\AccessControl_V2.mdb");
                    }
                }
                // Up to six open attempts (i from 0 to 5) with 5 seconds between them, so about 25
                // seconds of waiting before the last failure is reported. The first success stops
                // the loop, and finally disposes each attempt's connection.
                for (int i = 0; i <= 5; i++)
                {
                    OleDbConnection con = null;
                    try
                    {
                        con = AccessControl_V2_Controller.Common.Common.getOleDbConnection();
                        con.Open();
                        con.Close();
                        break;
                    }
                    catch (Exception ex)
                    {
                        if (i == 5)
                        {
                            if (ApplicationVariables.ScreenOption != null)
                            {
                                if (!ApplicationVariables.ScreenOption.Contains("No")) MessageBox.Show("Cannot establish connection with Db. " + ex.ToString());
                            }
                            return;
                        }
                        Thread.Sleep(5000);
                    }
                    finally
                    {
                        if (con != null)
                        {
                            con.Dispose();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }

        }

        /// <summary>
        /// Compacts the database through the JRO.JetEngine COM object, late bound by ProgID. The
        /// order is: back up the current file to DB_Backup (overwriting the previous backup),
        /// compact into AccessControl_V2_Copy.mdb, delete the original named by mdwfilename, and
        /// move the copy into its place. If compaction throws, the original is still there, because
        /// it is deleted only afterwards.
        /// </summary>
        public static void CompactAccessDB(string connectionString, string mdwfilename, string databasefilepath)
        {
            try
            {
                if (File.Exists(databasefilepath + "\\DB\\AccessControl_V2.mdb"))
                {
                    if (!Directory.Exists(databasefilepath + "\\DB_Backup"))
                    {
                        Directory.CreateDirectory(databasefilepath + "\\DB_Backup");
                    }
                    if (File.Exists(databasefilepath + "\\DB\\AccessControl_V2_copy.mdb"))
                    {
                        File.Delete(databasefilepath + "\\DB\\AccessControl_V2_Copy.mdb");
                    }
                    File.Copy(databasefilepath + "\\DB\\AccessControl_V2.mdb", databasefilepath + "\\DB_Backup\\AccessControl_V2_Backup.mdb", true);
                    object jro = Activator.CreateInstance(Type.GetTypeFromProgID("JRO.JetEngine"));
                    // The source is the caller's connection string. The target is a new file in
                    // Jet 4.0 format (Engine Type=5) with the same password, which is why a
                    // leftover copy is deleted first.
                    object[] paras = { connectionString, "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + databasefilepath + "\\DB\\AccessControl_V2_Copy.mdb;Jet OLEDB:Database Password=YOUR_DB_PASSWORD;Jet OLEDB:Engine Type=5;" };
                    jro.GetType().InvokeMember("CompactDatabase", System.Reflection.BindingFlags.InvokeMethod, null, jro, paras);
                    File.Delete(databasefilepath + "\\DB\\" + mdwfilename);
                    File.Move(databasefilepath + "\\DB\\AccessControl_V2_Copy.mdb", databasefilepath + "\\DB\\" + mdwfilename);
                    // Releases the COM object explicitly instead of waiting for finalization.
                    Marshal.ReleaseComObject(jro);
                    jro = null;
                }
            }
            catch (System.Exception ex)
            {
                if (ApplicationVariables.ScreenOption != null)
                {
                    if (!ApplicationVariables.ScreenOption.Contains("No")) MessageBox.Show(ex.ToString());
                }
            }
        }
        /// <summary>
        /// Applies DBSCRIPT\Script.txt in the database directory as schema changes, one column per
        /// line, then records the script's version and deletes the script. Called at startup with
        /// false, and after the updater with its result.
        /// </summary>
        public static void ExecuteAutoUpdateScript(bool IsUpdated)
        {
            try
            {
                string execPath = "";
                if (ConfigurationManager.AppSettings["DatabaseDirectory"].ToString() != "" && ConfigurationManager.AppSettings["DatabaseDirectory"].ToString() != null)
                {
                    execPath = ConfigurationManager.AppSettings["DatabaseDirectory"].ToString();

                }
                else
                {
                    var execAssembly = Assembly.GetEntryAssembly();
                    execPath = System.IO.Path.GetDirectoryName(execAssembly.Location);
                }
                if (IsUpdated)
                {
                    #region * Moving a file and overwritting *
                    try
                    {
                        var execAssembly = Assembly.GetEntryAssembly();
                        string _tempUpdPath = System.IO.Path.GetDirectoryName(execAssembly.Location) + "\\DBSCRIPT\\Script.txt";
                        string updatedPath = execPath + "\\DBSCRIPT\\Script.txt";

                        // The move happens only when the database directory path is rooted and the
                        // downloaded script exists. Any error here is ignored, and whatever script
                        // is in the database directory is still applied below.
                        if (System.IO.Path.IsPathRooted(execPath) && File.Exists(_tempUpdPath))
                        {
                            if (File.Exists(updatedPath)) File.Delete(updatedPath);
                            File.Move(_tempUpdPath, updatedPath);
                        }

                    }
                    catch
                    {
                    } 
                    #endregion
                }

                string updateFilePath = execPath + "\\DBSCRIPT\\Script.txt";
                string line = string.Empty;
                bool failed = false;
                if (File.Exists(updateFilePath))
                {
                    using (OleDbConnection conn = Helpers.Common.getOleDbConnection())
                    {
                        using (StreamReader file = new StreamReader(updateFilePath))
                        {
                            conn.Open();
                            string currentTblName = string.Empty;
                            string[] arrAlter = null;
                            var cmd = new OleDbCommand();
                            cmd.Connection = conn;
                            // Existing table names are read once, lowercased, for the whole
                            // script.
                            List<string> tables = GetTables(conn);
                            List<string> columns = null;
                            string cmdStmt = string.Empty;
                            int res = 0;
                            string tableName = string.Empty;
                            string columnName = string.Empty;
                            string dataType = string.Empty;
                            int counter = 0;
                            do
                            {
                                try
                                {
                                    // The first line is read before any Peek check, so a script
                                    // with at least one line always gets its first line processed;
                                    // a failure on a line, including a short line without three
                                    // dot-separated parts, is noted and the loop moves to the next
                                    // line.
                                    line = file.ReadLine().Trim();

                                    #region * Alter *
                                    if (counter == 0)
                                    {
                                        if (line.StartsWith("/*") && line.EndsWith("*/"))
                                        {
                                            ApplicationVariables.DBVersion = line.Replace("/*", "").Replace("*/", "");
                                            line = string.Empty;
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(line))
                                    {
                                        // A line splits on dots as Table.Column.Type; for example,
                                        // Members.Notes.memo gives table members, column notes and
                                        // type memo, compared in lower case. Parts after the third
                                        // are ignored.
                                        arrAlter = line.Split('.');
                                        tableName = arrAlter[0].ToLower();
                                        columnName = arrAlter[1].ToLower();
                                        dataType = arrAlter[2].ToLower();
                                        // Columns are reloaded only when the table name differs
                                        // from the previous line's, so a run of lines for one
                                        // table shares one lookup.
                                        if (currentTblName != tableName)
                                        {
                                            currentTblName = tableName;
                                            // The columns are read before Create Table, so a new
                                            // table has an empty list and each of its columns goes
                                            // to ADD COLUMN.
                                            columns = GetColumns(conn, arrAlter[0]);
                                            if (!tables.Contains(currentTblName))
                                            {
                                                cmdStmt = "Create Table " + arrAlter[0];
                                                res = ExecuteStatement(cmd, cmdStmt);
                                            }

                                        }
                                        // An existing column gets its type changed to the script's
                                        // type; counter columns are left unchanged.
                                        if (columns.Contains(columnName))
                                        {
                                            if (dataType != "counter")
                                            {
                                                cmdStmt = "ALTER TABLE " + arrAlter[0] + " ALTER COLUMN [" + arrAlter[1] + "] " + arrAlter[2];
                                                res = ExecuteStatement(cmd, cmdStmt);
                                            }
                                        }
                                        else
                                        {
                                            cmdStmt = "ALTER TABLE " + arrAlter[0] + " ADD COLUMN [" + arrAlter[1] + "] " + arrAlter[2];
                                            res = ExecuteStatement(cmd, cmdStmt);
                                        }
                                    }
                                    #endregion *
                                    counter++;
                                }
                                catch (Exception)
                                {
                                    // Setting failed keeps the script file for the next start, as
                                    // explained below; the later lines still run.
                                    failed = true;
                                }
                            }
                            while (file.Peek() != -1);
                            if (conn != null)
                            {
                                conn.Close();
                                conn.Dispose();
                            }
                        }
                    }
                    // The script is deleted only once every line has run and the version has
                    // been stored, so a failed line or version update leaves the script to be run
                    // again at the next start. Re-running is harmless because existing columns
                    // are altered rather than added twice.
                    if (!failed && File.Exists(updateFilePath))
                    {
                        if (UpdateDbVersion())
                        {
                            File.Delete(updateFilePath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (ApplicationVariables.ScreenOption != null)
                {
                    if (!ApplicationVariables.ScreenOption.Contains("No")) MessageBox.Show(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Writes DBVersion into DbVersion on every tenant configuration row, since the UPDATE has
        /// no WHERE. Returns true when at least one row changed, or when TenantId is not positive
        /// and no update is attempted. Returns false when no row changed or on an error, which
        /// keeps the script for the next start.
        /// </summary>
        public static bool UpdateDbVersion()
        {
            int res = 0;
            try
            {
                if (ApplicationVariables.TenantId > 0)
                {
                    using (OleDbConnection conn = Helpers.Common.getOleDbConnection())
                    {
                        conn.Open();
                        var cmd = new OleDbCommand();
                        cmd.CommandText = "UPDATE Ac_AuthMachineTenantConfig SET DbVersion = @DbVersion";
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.Connection = conn;
                        cmd.Parameters.AddWithValue("@DbVersion", ApplicationVariables.DBVersion);
                        res = cmd.ExecuteNonQuery();
                        if (conn != null)
                        {
                            conn.Close();
                            conn.Dispose();
                        }
                        if (res > 0) return true;
                        return false;
                    }
                }
                return true;

            }
            catch (Exception ex)
            {
                if (ApplicationVariables.ScreenOption != null)
                {
                    if (!ApplicationVariables.ScreenOption.Contains("No")) MessageBox.Show(ex.ToString());
                }
                return false;
            }
        }

        /// <summary>
        /// Reuses the caller's command and connection for one non-query statement and returns the
        /// number of rows affected. Any error is passed on, so the calling script line counts as
        /// failed.
        /// </summary>
        public static int ExecuteStatement(OleDbCommand cmd, string stmt)
        {
            try
            {
                cmd.CommandText = stmt;
                cmd.CommandType = System.Data.CommandType.Text;
                return cmd.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                throw e;
            }

        }
        /// <summary>
        /// The fourth restriction, "TABLE", limits the schema to user tables, leaving out views and
        /// system tables. Names are lowercased to match the lowercased script names.
        /// </summary>
        public static List<string> GetTables(OleDbConnection conn)
        {
            string[] restrictions = { null, null, null, "TABLE" };
            List<string> tables = new List<string>();
            DataTable schemaTable = conn.GetSchema("Tables", restrictions);

            foreach (DataRow row in schemaTable.Rows)
            {
                tables.Add(Convert.ToString(row["Table_Name"]).ToLower());
            }
            return tables;
        }
        /// <summary>
        /// The third restriction selects only the columns of TableName, so a table that does not
        /// exist yields an empty list. Names are lowercased for the same comparison.
        /// </summary>
        public static List<string> GetColumns(OleDbConnection conn, string TableName)
        {
            string[] restrictions = { null, null, null, "TABLE" };
            List<string> columns = new List<string>();
            DataTable schemaTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, TableName, null });
            foreach (DataRow row in schemaTable.Rows)
            {
                columns.Add(Convert.ToString(row["Column_Name"]).ToLower());
            }
            return columns;
        }

    }
}
