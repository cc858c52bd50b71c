/*
 * Defines two code tables as enums: one numbers the API functions consecutively from zero, the
 * other gives GUI guidance messages explicit unsigned values from 0x00 to 0x12.
 */
namespace PvsApiIfCtrl
{
    /// <summary>
    /// BioAPI関数コード定義
    /// </summary>
    public enum PvsApiIfBioAPICode : int
    { 
        /// <summary>
        /// Only the first member is given a value and each later member is one more than the one
        /// before, so PvAPI_GetErrorInfo is 16. Inserting or reordering members renumbers every
        /// code after that point.
        /// </summary>
        BioAPI_ModuleLoad = 0, 
        BioAPI_ModuleUnload, 
        BioAPI_ModuleAttach, 
        BioAPI_ModuleDetach, 
        BioAPI_FreeBIRHandle, 
        BioAPI_GetBIRFromHandle, 
        BioAPI_GetHeaderFromHandle, 
        BioAPI_Enroll, 
        BioAPI_Verify, 
        BioAPI_Identify,
        BioAPI_SetGUICallbacks, 
        BioAPI_Capture, 
        BioAPI_Process, 
        BioAPI_VerifyMatch, 
        BioAPI_IdentifyMatch, 
        PvAPI_ApAuthenticate, 
        PvAPI_GetErrorInfo, 
        PvAPI_SetProfile, 
        PvAPI_Sense, 
        PvAPI_Cancel, 
        PvAPI_CreateHandleFromBiometricData, 
        PvAPI_PreSetProfile, 
        PvAPI_PresetIdentifyPopulation };

    /// <summary>
    /// BioAPI GUIメッセージ定義
    /// </summary>
    public enum PvsApiIfGuiMessage : uint
    {
        /// <summary>
        /// The uint base matches the Message parameter of DelegateBioAPI, so a received value casts
        /// straight to this enum. The cast does not check range, so a value above 0x12 gives an
        /// unnamed member.
        /// </summary>
        MessageNoGuidance = 0x00000000,
        MessageStopMoving = 0x00000001,
        MessageCorrectly = 0x00000002,
        MessageClose = 0x00000003,
        MessageKeepAway = 0x00000004,
        MessageSaving = 0x00000005,
        MessageAuthenticating = 0x00000006,
        MessageMoveAway = 0x00000007,
        MessageMoveLeft = 0x00000008,
        MessageMoveRight = 0x00000009,
        MessageMoveForward = 0x0000000a,
        MessageMoveBackward = 0x0000000b,
        MessageEvenUp = 0x0000000c,
        MessageSensorOrient = 0x0000000d,
        MessageFingerOpen = 0x0000000e,
        MessageBrightMoment = 0x0000000f,
        MessageBrightNg = 0x00000010,
        MessageHoldUpHand = 0x00000011,
        MessageFlattenOut = 0x00000012
    }
}
