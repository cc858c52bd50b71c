using System.Windows;

namespace AccessControl_V2
{
    /// <summary>
    /// Base of the kiosk's windows. IsHit is set once the window has been taken into use (after the
    /// offline sign-in, the first window is marked as hit).
    /// </summary>
    public class CustomWin : Window
    {
        public bool IsHit { get; set; }
    }
}
