/*
 * Extends TextBox with a button that its control template supplies as PART_Button, re-raising that
 * button's clicks as a bubbling Click routed event from the text box. The static constructor
 * registers four dependency properties and the event before any instance exists, and points
 * DefaultStyleKey at this type so WPF looks up a default style keyed by ClickTextBox.
 */
using System.Windows;
using System.Windows.Controls;



namespace AccessControl_V2.Controls
{
    public class ClickTextBox : TextBox
    {
        /// <summary>
        /// Registered without metadata, so the three string properties default to null and
        /// ButtonVisibility defaults to Visible, the first value of the enum.
        /// </summary>
        public static DependencyProperty ButtonTextProperty;
        public static DependencyProperty ButtonFontSizeProperty;
        public static DependencyProperty ButtonHeightProperty;
        public static DependencyProperty ButtonVisibilityProperty;


        static ClickTextBox()
        {
            ButtonTextProperty = DependencyProperty.Register("ButtonText", typeof(string), typeof(ClickTextBox));
            ButtonFontSizeProperty = DependencyProperty.Register("ButtonFontSize", typeof(string), typeof(ClickTextBox));
            ButtonHeightProperty = DependencyProperty.Register("ButtonHeight", typeof(string), typeof(ClickTextBox));
            ButtonVisibilityProperty = DependencyProperty.Register("ButtonVisibility", typeof(Visibility), typeof(ClickTextBox));

            ClickEvent = EventManager.RegisterRoutedEvent(
            "Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ClickTextBox));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(ClickTextBox), new FrameworkPropertyMetadata(typeof(ClickTextBox)));
        }

        /// <summary>
        /// Runs each time a template is applied; if the template has no Button named PART_Button,
        /// the Click event is never raised.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Button btnOk = GetTemplateChild("PART_Button") as Button;
            if (btnOk != null) btnOk.Click += new RoutedEventHandler(btnEnter_Click);
        }

        void btnEnter_Click(object sender, RoutedEventArgs e)
        {
            RaiseClickEvent();
        }

        /// <summary>
        /// Raises Click with the text box as source, so handlers above it in the tree see this
        /// control rather than the inner button.
        /// </summary>
        private void RaiseClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(ClickTextBox.ClickEvent);
            RaiseEvent(newEventArgs);
        }

        public string ButtonText
        {
            get { return (string)GetValue(ButtonTextProperty); }
            set { SetValue(ButtonTextProperty, value); }
        }

        public string ButtonFontSize
        {
            get { return (string)GetValue(ButtonFontSizeProperty); }
            set { SetValue(ButtonFontSizeProperty, value); }
        }

        public string ButtonHeight
        {
            get { return (string)GetValue(ButtonHeightProperty); }
            set { SetValue(ButtonHeightProperty, value); }
        }

        public Visibility ButtonVisibility
        {
            get { return (Visibility)GetValue(ButtonVisibilityProperty); }
            set { SetValue(ButtonVisibilityProperty, value); }
        }
        public static readonly RoutedEvent ClickEvent;
        /// <summary>
        /// Wraps AddHandler and RemoveHandler so Click can be handled from code or XAML like any
        /// routed event.
        /// </summary>
        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }
    }
}
