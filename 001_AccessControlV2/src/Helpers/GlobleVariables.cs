using System;
using Suprema;

namespace AccessControl_V2.Helpers
{
    /// <summary>Device handles shared across the kiosk's pages.</summary>
    public static class GlobleVariables
    {
        /// <summary>BioStar 2 SDK context, allocated at start-up and released on exit.</summary>
        public static IntPtr SdkContext;
        /// <summary>The BioMini scanner last used for a capture.</summary>
        public static UFScanner Scanner;
    }

    /// <summary>Reader families by AuthGroupId.</summary>
    public enum AC_MachineType
    {
        Biometric = 3,
        RFID = 5,
        Keypad = 12,
        SUPREMA = 18
    }

    public enum WorkstationStatus
    {
        Reader = 8
    }
}
