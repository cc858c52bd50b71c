namespace AccessControl_V2_Controller.Common
{
    /// <summary>Set while this process runs a full sync.</summary>
    public static class SyncChecker
    {
        public static bool IsSyncing;
    }
}
