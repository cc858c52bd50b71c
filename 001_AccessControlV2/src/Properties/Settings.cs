namespace AccessControl_V2.Properties
{
    /// <summary>The kiosk's settings; its local database is the one the back end (002) opens.</summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        public string ConnectionString
        {
            get { return AccessControl_V2_Controller.Common.Common.getOleDbConnection().ConnectionString; }
        }
    }
}
