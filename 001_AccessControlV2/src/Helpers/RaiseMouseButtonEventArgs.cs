using System.Windows.Input;

namespace AccessControl_V2.Helpers
{
    /// <summary>
    /// A mouse click repeated on the mirrored screen; IsSuccess carries the outcome of the screen
    /// that raised it, and its type tells the handler not to repeat it back.
    /// </summary>
    public class RaiseMouseButtonEventArgs : MouseButtonEventArgs
    {
        public bool IsSuccess { get; set; }

        public RaiseMouseButtonEventArgs(MouseDevice mouse, int timestamp, MouseButton button, bool isSuccess)
            : base(mouse, timestamp, button)
        {
            IsSuccess = isSuccess;
        }
    }
}
