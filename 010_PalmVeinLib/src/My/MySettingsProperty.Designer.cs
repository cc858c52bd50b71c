#pragma warning disable 1591

namespace PalmVein_Lib.My {
    
    
    [global::Microsoft.VisualBasic.CompilerServices.StandardModuleAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::Microsoft.VisualBasic.HideModuleNameAttribute()]
    internal sealed class MySettingsProperty {
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Settings")]
        internal static global::PalmVein_Lib.My.MySettings Settings {
            get {
                return global::PalmVein_Lib.My.MySettings.Default;
            }
        }
    }
}

#pragma warning restore 1591
