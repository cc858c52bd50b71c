namespace AccessControl_V2_Controller.Authentication
{
    /// <summary>Account kinds compared with ApplicationVariables.AuthGroupId.</summary>
    public static class AccountType
    {
        /// <summary>A kiosk logged in without a device group.</summary>
        public const int Client = 0;
    }
}
