/*
 * Shows a popup message in success, error or info style by filling a stack panel with text rows,
 * recoloring the border, title, icon and divider, and opening the Popup. While the popup is open,
 * the active window and the inactive window (both from Common) are disabled. btnClose_Click
 * re-enables them, hides their loading controls, closes the popup found by name on each window's
 * current page, and then raises UserControlCloseButtonClicked. The four-argument SetSuccess also
 * builds a button row through AddButtonType, and some of those buttons call btnClose_Click. A
 * close that code raises with RaiseRoutedEventArgs is told apart from a real click, so it does not
 * close and re-raise across windows again.
 */
using AccessControl_V2;
using AccessControl_V2.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
namespace AccessControl_V2.Controls
{
    /// <summary>
    /// Interaction logic for SuccessErrorPopUp.xaml
    /// </summary>
    public partial class SuccessErrorPopUp : UserControl
    {
        /// <summary>
        /// Shared converter that turns hex color strings into brushes for every style method; the
        /// "as Brush" casts below give null rather than throwing if the result is not a Brush.
        /// </summary>
        private BrushConverter converter = new BrushConverter();
        /// <summary>
        /// Raised as the last step of btnClose_Click, after the windows have been re-enabled, so
        /// subscribers already see the restored window state.
        /// </summary>
        public event EventHandler UserControlCloseButtonClicked;
        /// <summary>
        /// Looked up through Common.getActiveWindow on every access and never stored, so each use
        /// within a method asks again.
        /// </summary>
        public WinMaster winMain
        {
            get
            {
                return Common.getActiveWindow();
            }
        }
        /// <summary>
        /// Typed as Window, but the code below casts it to WinMaster to reach frmContent and
        /// ctlloading, so it must be a WinMaster whenever it is not null.
        /// </summary>
        public Window winMainInactive
        {
            get
            {
                return Common.getInactiveWindow();
            }
        }
        public SuccessErrorPopUp()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Restores both windows and closes popups. A real click (plain RoutedEventArgs) also
        /// searches each window's page for its popup, while a RaiseRoutedEventArgs call only
        /// restores the window state and raises the close event.
        /// </summary>
        public void btnClose_Click(Object sender, RoutedEventArgs e)
        {
            if (winMain != null)
            {
                winMain.ctlloading.Visibility = Visibility.Hidden;
                winMain.IsEnabled = true;
                // Skipped when the call was raised by another popup's close, which keeps two
                // popups from closing each other back and forth.
                if (!(e is RaiseRoutedEventArgs))
                {
                    // Finds the popup by the name "ucSuccessErrorPopUp" on the frame's current
                    // page, which may be this same instance; the cast to Page throws if the frame
                    // holds other content.
                    SuccessErrorPopUp popup = ((Page)winMain.frmContent.Content).FindName("ucSuccessErrorPopUp") as SuccessErrorPopUp;
                    if (popup != null)
                        popup.PopUpMessage.IsOpen = false;
                    
                }
               

            }
            if (winMainInactive != null)
            {
                // The inactive window is re-enabled as well, because every Set method disables it
                // when it exists.
                winMainInactive.IsEnabled = true;
                ((AccessControl_V2.WinMaster)winMainInactive).ctlloading.Visibility = Visibility.Hidden;
                if (!(e is RaiseRoutedEventArgs))
                {
                    SuccessErrorPopUp popup = ((Page)((AccessControl_V2.WinMaster)winMainInactive).frmContent.Content).FindName("ucSuccessErrorPopUp") as SuccessErrorPopUp;
                    if (popup != null)
                    {
                        // Raises Click on the other window's popup with RaiseRoutedEventArgs. If
                        // btnClose_Click handles that Click, it restores state and raises its own
                        // close event but skips this branch, so the chain ends after one step. For
                        // example, A closes, B's handler runs once, and B does not call back into
                        // A.
                        popup.btnClose.RaiseEvent(new RaiseRoutedEventArgs(Button.ClickEvent, true));
                        popup.PopUpMessage.IsOpen = false;
                    }
                    

                }
            }
            // Runs after both window blocks, so it fires even when neither window was found.
            OnUserControlCloseButtonClick();
        }
        private void OnUserControlCloseButtonClick()
        {
            // The null check keeps a close with no subscribers from throwing.
            if (UserControlCloseButtonClicked != null)
            {
                UserControlCloseButtonClicked(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Only the first list item is used, as a resource key for the label text; an empty list
        /// falls back to the "successtext" key.
        /// </summary>
        public void SetSuccess(List<string> Successlist)
        {
            // With the start point at the bottom and both stops at offset 0.5, the divider gets a
            // hard split: the first color fills the lower half and the second the upper half, with
            // no blend between them.
            LinearGradientBrush myBrush = new LinearGradientBrush();
            myBrush.StartPoint = new Point(0.5, 1);
            myBrush.EndPoint = new Point(0.5, 0);
            // Cleared first so rows from an earlier call do not stack up in the same panel.
            spContainer.Children.Clear();
            DockPanel DMainRow = new DockPanel();
            TextBlock Label = new TextBlock { FontSize = 12, Margin = new Thickness(5, 0, 5, 0), VerticalAlignment = System.Windows.VerticalAlignment.Center, Foreground = converter.ConvertFromString("#6C8C0D") as System.Windows.Media.Brush };
            if (Successlist.Count > 0)
            {
                // SetResourceReference treats the string as a key that is looked up dynamically,
                // not as literal text.
                Label.SetResourceReference(TextBlock.TextProperty, Successlist.ElementAt(0).ToString());
            }
            else
            {
                Label.SetResourceReference(TextBlock.TextProperty, "successtext");
            }
            txtMessageTitle.SetResourceReference(TextBlock.TextProperty, "successmessage");
            brdPopup.Background = converter.ConvertFromString("#E9F5CD") as System.Windows.Media.Brush;
            brdPopup.BorderBrush = converter.ConvertFromString("#BE2527") as System.Windows.Media.Brush;
            ImgError.Source = new BitmapImage(new Uri(@"/AccessControl_V2;component/Images/right-tick.png", UriKind.Relative));
            // The chained assignment gives the border and the title the same brush, replacing the
            // border brush set just above.
            brdPopup.BorderBrush = txtMessageTitle.Foreground = converter.ConvertFromString("#759600") as System.Windows.Media.Brush;
            myBrush.GradientStops.Add(new GradientStop { Offset = 0.5, Color = (Color)ColorConverter.ConvertFromString("#FDFFFE") });
            myBrush.GradientStops.Add(new GradientStop { Offset = 0.5, Color = (Color)ColorConverter.ConvertFromString("#7C8556") });
            messageSplit.Background = myBrush;
            DMainRow.Children.Add(Label);
            spContainer.Children.Add(DMainRow);
            // Opening the Popup is what makes the filled content visible; the windows are disabled
            // afterwards, and btnClose_Click undoes that.
            PopUpMessage.IsOpen = true;
            PopUpMessage.IsEnabled = true;
            if (winMain != null)
                winMain.IsEnabled = false;
            if (winMainInactive != null)
            {
                winMainInactive.IsEnabled = false;
                // The matching popup on the inactive window's page is opened as well, so the
                // message appears there too; the cast throws if that page is not a Page.
                SuccessErrorPopUp popup = ((Page)((AccessControl_V2.WinMaster)winMainInactive).frmContent.Content).FindName("ucSuccessErrorPopUp") as SuccessErrorPopUp;
                if (popup != null)
                    popup.PopUpMessage.IsOpen = true;
            }

        }
        /// <summary>
        /// Builds the button row first, then shows strMessage as a resource key in a wrapping
        /// label. Unlike the one-argument overload, it does not open the popup on the inactive
        /// window's page.
        /// </summary>
        public void SetSuccess(List<string> Successlist, string Caption, string strMessage, int ButtonType)
        {
            AddButtonType(ButtonType);
            LinearGradientBrush myBrush = new LinearGradientBrush();
            myBrush.StartPoint = new Point(0.5, 1);
            myBrush.EndPoint = new Point(0.5, 0);
            spContainer.Children.Clear();
            DockPanel DMainRow = new DockPanel();
            TextBlock Label = new TextBlock { FontSize = 12, Margin = new Thickness(5, 0, 5, 0), VerticalAlignment = System.Windows.VerticalAlignment.Center, TextWrapping = TextWrapping.Wrap, Foreground = converter.ConvertFromString("#6C8C0D") as System.Windows.Media.Brush };
            
            Label.SetResourceReference(TextBlock.TextProperty, strMessage);
            txtMessageTitle.SetResourceReference(TextBlock.TextProperty, "successmessage");
            brdPopup.Background = converter.ConvertFromString("#E9F5CD") as System.Windows.Media.Brush;
            brdPopup.BorderBrush = converter.ConvertFromString("#BE2527") as System.Windows.Media.Brush;
            ImgError.Source = new BitmapImage(new Uri(@"/AccessControl_V2;component/Images/right-tick.png", UriKind.Relative));
            brdPopup.BorderBrush = txtMessageTitle.Foreground = converter.ConvertFromString("#759600") as System.Windows.Media.Brush;
            myBrush.GradientStops.Add(new GradientStop { Offset = 0.5, Color = (Color)ColorConverter.ConvertFromString("#FDFFFE") });
            myBrush.GradientStops.Add(new GradientStop { Offset = 0.5, Color = (Color)ColorConverter.ConvertFromString("#7C8556") });
            messageSplit.Background = myBrush;
            DMainRow.Children.Add(Label);
            spContainer.Children.Add(DMainRow);
            
                PopUpMessage.IsOpen = true;
                if (winMain != null)
                    winMain.IsEnabled = false;
                if (winMainInactive != null)
                {
                    winMainInactive.IsEnabled = false;
                }
        }
        /// <summary>
        /// Adds one bulleted row per string; an empty list adds no rows but still opens the popup
        /// with the error title and colors.
        /// </summary>
        public void SetError(List<string> Errorlist)
        {
            LinearGradientBrush myBrush = new LinearGradientBrush();
            myBrush.StartPoint = new Point(0.5, 1);
            myBrush.EndPoint = new Point(0.5, 0);
            spContainer.Children.Clear();
            foreach (string S in Errorlist)
            {
                DockPanel DMainRow = new DockPanel();
                // The bullet is top-aligned with a 5-pixel top margin so it lines up with the
                // first line of a wrapped message.
                Ellipse ellipse = new Ellipse { Width = 6, Height = 6, VerticalAlignment = System.Windows.VerticalAlignment.Top, Margin = new Thickness(0, 5, 0, 0), Fill = converter.ConvertFromString("#B71F12") as System.Windows.Media.Brush };
                TextBlock Label = new TextBlock { TextWrapping = TextWrapping.Wrap, FontSize = 12, Margin = new Thickness(5, 0, 5, 0), VerticalAlignment = System.Windows.VerticalAlignment.Center, Foreground = converter.ConvertFromString("#B62827") as System.Windows.Media.Brush };
                Label.SetResourceReference(TextBlock.TextProperty, S);
                // If the string is not a known resource key, the lookup leaves Text empty, so the
                // string itself is shown; setting Text replaces the resource reference.
                if (String.IsNullOrEmpty(Label.Text))
                    Label.Text = S;
                DMainRow.Children.Add(ellipse);
                DMainRow.Children.Add(Label);
                spContainer.Children.Add(DMainRow);

            }
            txtMessageTitle.SetResourceReference(TextBlock.TextProperty, "errormessage");
            brdPopup.Background = converter.ConvertFromString("#FCDFE3") as System.Windows.Media.Brush;
            myBrush.GradientStops.Add(new GradientStop { Offset = 0.5, Color = (Color)ColorConverter.ConvertFromString("#FDFFFE") });
            myBrush.GradientStops.Add(new GradientStop { Offset = 0.5, Color = (Color)ColorConverter.ConvertFromString("#BB2628") });
            messageSplit.Background = myBrush;

            ImgError.Source = new BitmapImage(new Uri(@"/AccessControl_V2;component/Images/error.png", UriKind.Relative));
            brdPopup.BorderBrush = txtMessageTitle.Foreground = converter.ConvertFromString("#BE2527") as System.Windows.Media.Brush;
            PopUpMessage.IsOpen = true;
            if (winMain != null)
                winMain.IsEnabled = false;
            if (winMainInactive != null)
            {
                winMainInactive.IsEnabled = false;
            }

        }
        /// <summary>
        /// Value 1 gives an OK button that closes the popup; 2 gives OK and Cancel with no click
        /// handlers attached here; 3 gives Yes and No, where only No closes; 4 gives Yes, No and
        /// Cancel with no handlers; any other value hides the row.
        /// </summary>
        private void AddButtonType(int ButtonType)
        {
            spbuttonType.Visibility = Visibility.Visible;
            // Clearing first stops repeated calls from piling up buttons that share the same Name
            // values.
            spbuttonType.Children.Clear(); 
            switch (ButtonType)
            {
                case 1:
                    Button OK = new Button { Name = "btnOK", Width = 75, Height = 30, Margin = new Thickness(0, 0, 5, 0 ) };
                    OK.SetResourceReference(Button.ContentProperty, "ok");
                    OK.Click += btnClose_Click;
                    // IsCancel makes the Escape key click this button, so Escape closes the popup
                    // through btnClose_Click.
                    OK.IsCancel = true;
                    spbuttonType.Children.Add(OK);
                    break;
                case 2:
                    Button OKB = new Button { Name = "btnOK", Content="OK", Width = 75, Height = 30, Margin = new Thickness(0, 0, 5, 0) };
                    Button Cancel = new Button { Name = "btnCancel", Content = "Cancel", Width = 75, Height = 30, Margin = new Thickness(5, 0, 0, 0) };
                    // The resource reference set after construction replaces the literal Content
                    // given in the initializer.
                    OKB.SetResourceReference(Button.ContentProperty, "ok");
                    Cancel.SetResourceReference(Button.ContentProperty, "cancel");
                    spbuttonType.Children.Add(OKB); spbuttonType.Children.Add(Cancel);
                    break;
                case 3:
                    Button Yes = new Button { Name = "btnYes", Content = "Yes", Width = 75, Height = 30, Margin = new Thickness(0, 0, 5, 0) };
                    Button No = new Button { Name = "btnNo", Content = "No", Width = 75, Height = 30, Margin = new Thickness(5, 0, 0, 0) };
                    No.Click += btnClose_Click;
                    Yes.SetResourceReference(Button.ContentProperty, "yes");
                    No.SetResourceReference(Button.ContentProperty, "no");
                    spbuttonType.Children.Add(Yes); spbuttonType.Children.Add(No);
                    break;
                case 4:
                    Button YES = new Button { Name = "btnYes", Content = "Yes", Width = 75, Height = 30, Margin = new Thickness(0, 0, 5, 0) };
                    Button NO = new Button { Name = "btnNo", Content = "No", Width = 75, Height = 30, Margin = new Thickness(5, 0, 0, 0) };
                    Button CANCEL = new Button { Name = "btnCancel", Content = "Cancel", Width = 75, Height = 30, Margin = new Thickness(5, 0, 0, 0) };
                    YES.SetResourceReference(Button.ContentProperty, "yes");
                    NO.SetResourceReference(Button.ContentProperty, "no");
                    CANCEL.SetResourceReference(Button.ContentProperty, "cancel");
                    spbuttonType.Children.Add(YES); spbuttonType.Children.Add(NO); spbuttonType.Children.Add(CANCEL);
                    break;
                default:
                    spbuttonType.Visibility = Visibility.Hidden;
                    break;
            }
        }
        /// <summary>
        /// Shows a fixed text line in the info style and, like the one-argument SetSuccess, also
        /// opens the popup on the inactive window's page.
        /// </summary>
        public void SetInfo(List<string> infolist)
        {
            LinearGradientBrush myBrush = new LinearGradientBrush();
            myBrush.StartPoint = new Point(0.5, 1);
            myBrush.EndPoint = new Point(0.5, 0);
            spContainer.Children.Clear();
            DockPanel DMainRow = new DockPanel();
            TextBlock Label = new TextBlock { FontSize = 12, Margin = new Thickness(5, 0, 5, 0), VerticalAlignment = System.Windows.VerticalAlignment.Center, Foreground = converter.ConvertFromString("#F3A00D") as System.Windows.Media.Brush };
            Label.Text = "Coming soon...";
            txtMessageTitle.SetResourceReference(TextBlock.TextProperty, "infomessage");
            brdPopup.Background = converter.ConvertFromString("#F8F5D4") as System.Windows.Media.Brush;
            ImgError.Source = new BitmapImage(new Uri(@"/AccessControl_V2;component/Images/info.png", UriKind.Relative));
            brdPopup.BorderBrush = txtMessageTitle.Foreground = converter.ConvertFromString("#F3A00D") as System.Windows.Media.Brush;
            // The same hard split as in the other styles, with the first color in the lower half
            // of the divider.
            myBrush.GradientStops.Add(new GradientStop { Offset = 0.5, Color = (Color)ColorConverter.ConvertFromString("#F3A00D") });
            myBrush.GradientStops.Add(new GradientStop { Offset = 0.5, Color = (Color)ColorConverter.ConvertFromString("#7C8556") });
            messageSplit.Background = myBrush;
            DMainRow.Children.Add(Label);
            spContainer.Children.Add(DMainRow);

            PopUpMessage.IsOpen = true;
            if (winMain != null)
                winMain.IsEnabled = false;
            if (winMainInactive != null)
            {
                winMainInactive.IsEnabled = false;
                SuccessErrorPopUp popup = ((Page)((AccessControl_V2.WinMaster)winMainInactive).frmContent.Content).FindName("ucSuccessErrorPopUp") as SuccessErrorPopUp;
                if (popup != null)
                    popup.PopUpMessage.IsOpen = true;
            }
        }
        private void PopUpMessage_KeyDown(object sender, KeyEventArgs e)
        {
            MessageBox.Show("pressed");
        }
    }
}
