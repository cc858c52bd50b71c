using System.Windows;
using System.Windows.Threading;

namespace AccessControl_V2.Helpers
{
    /// <summary>
    /// A DispatcherTimer that carries the two screens it was started for, so its Tick handler
    /// navigates the windows that were current when the result was shown.
    /// </summary>
    public class DispatcherTimerClass : DispatcherTimer
    {
        public WinMaster ActiveWin { get; set; }
        public Window InActiveWin { get; set; }
    }
}
