/*
 * Shows the new-feature and bug-fix notes from VersionDetails.xml and, if the user picks Install,
 * hands over to an external updater. The constructor stores the install location and download URL,
 * then fills the two lists from the XML. Install deletes that XML, closes this window and waits
 * for a modal notice to be dismissed. It then starts VersionUpdater.exe with both values as
 * arguments and closes the main window; Later only closes this window.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using AccessControl_V2.View.CustomMessageBox;
using System.Windows.Controls;

namespace AccessControl_V2.View.SoftwareUpdateInfo
{
    /// <summary>
    /// Interaction logic for UpdatedFeatureInfo.xaml
    /// </summary>
    public partial class UpdatedFeatureInfo
    {
        /// <summary>
        /// Download location, passed unchanged as the updater's second argument.
        /// </summary>
        private string fileurldownload;
        /// <summary>
        /// Install location; the updater's folder sits beside its parent, and the value itself is
        /// the updater's first argument.
        /// </summary>
        private string appLoc;

        /// <summary>
        /// Looked up again on every read, so Install closes whichever window is active when its
        /// last line runs.
        /// </summary>
        public WinMaster winActive { get { return Helpers.Common.getActiveWindow(); } }
        
        public UpdatedFeatureInfo(string apploc, string fileUrldown)
        {
            fileurldownload = fileUrldown;  
            appLoc = apploc;
            InitializeComponent();
            // Must follow InitializeComponent, because it fills and hides the Feature and Bug
            // controls created there.
            FillTreeView();
        }

        private void FillTreeView()
        {
            string filename = AppDomain.CurrentDomain.BaseDirectory;

            DirectoryInfo directory = new DirectoryInfo(filename);
            // The XML sits one level above the base directory, e.g. a base of C:\App\bin\ gives
            // C:\App\VersionDetails.xml.
            string nldServiceLoc = directory.Parent.FullName;

            filename = nldServiceLoc + Path.DirectorySeparatorChar + "VersionDetails.xml";

            XmlDocument doc = new XmlDocument();
            // With no resolver, Load fetches no external DTDs or entities named in the file.
            doc.XmlResolver = null;

            doc.Load(filename);

            XmlNode NewFeatures = doc.SelectSingleNode("//NewFeatures");
            XmlNode BugFixs = doc.SelectSingleNode("//BugFixs");

            // A section with no child entries is collapsed, so only headings with content are
            // shown.
            if (NewFeatures.HasChildNodes)
            {
                this.Feature.Items.Add(NewFeatures);
            }
            else
            {
                this.Feature.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (BugFixs.HasChildNodes)
            {
                this.Bug.Items.Add(BugFixs);
            }
            else
            {
                this.Bug.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        private void Install_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string filename = AppDomain.CurrentDomain.BaseDirectory;

            DirectoryInfo directory = new DirectoryInfo(filename);
            
            string nldSWServiceLoc = directory.Parent.FullName;

            filename = nldSWServiceLoc + Path.DirectorySeparatorChar + "VersionDetails.xml";
            // Uses the same parent-directory path that FillTreeView read.
            System.IO.File.Delete(filename);

            DirectoryInfo directory1 = new DirectoryInfo(appLoc);
            string loc = directory1.Parent.FullName;
            // For an appLoc of C:\Apps\AC\ the parent is C:\Apps, so the updater runs from
            // C:\Apps\VersionUpdater\.
            string p = System.IO.Path.DirectorySeparatorChar + "VersionUpdater" + System.IO.Path.DirectorySeparatorChar;
            string dd = loc + p;
            ProcessStartInfo pi = new ProcessStartInfo("VersionUpdater.exe");
            pi.WorkingDirectory = dd;
            pi.WindowStyle = ProcessWindowStyle.Normal;
            // The arguments are quoted and joined by a space, so a path containing spaces
            // stays a single argument. appLoc ends with a backslash, which is doubled so it does
            // not escape the closing quote.
            pi.Arguments = "\"" + appLoc + (appLoc.EndsWith("\\") ? "\\" : "") + "\" \"" + fileurldownload + "\"";
            // The notice is modal, so the updater is only started after the user dismisses it.
            this.Close();
            CustomMessageBox.CustomMessageBox custommsg = new CustomMessageBox.CustomMessageBox("Application will be closed", "Closing Application");
            custommsg.ShowDialog();

            Process p1 = System.Diagnostics.Process.Start(pi);
            // The main window is closed on the UI thread only after the updater process has been
            // started.
            this.Dispatcher.Invoke(new System.Action(() => { winActive.Close(); }));
        }
        private void Later_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // VersionDetails.xml is left in place; only Install deletes it.
            this.Close();
        }
    }
}
