using System.Windows;

namespace AccessControl_V2.Helpers
{
    /// <summary>
    /// A routed event repeated on the mirrored screen; IsSuccess carries the outcome of the
    /// screen that raised it, and its type tells the handler not to repeat it back.
    /// </summary>
    public class RaiseRoutedEventArgs : RoutedEventArgs
    {
        public bool IsSuccess { get; set; }

        public RaiseRoutedEventArgs(RoutedEvent routedEvent, bool isSuccess)
            : base(routedEvent)
        {
            IsSuccess = isSuccess;
        }
    }
}
