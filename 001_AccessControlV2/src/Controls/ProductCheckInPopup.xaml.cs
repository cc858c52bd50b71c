/*
 * Builds and tears down a membership-selection popup that is mirrored across two windows.
 * SetProducts clears earlier content, adds one styled button per verification record and applies
 * the info colors and icon. It then opens the popup and disables both the active window and the
 * inactive WinMaster window, also opening the same-named popup on the inactive window's page. The
 * close handler reverses this and closes the mirrored popup by raising a click on that popup's
 * close button. It then raises UserControlCloseButtonClicked for any subscriber.
 */
using AccessControl_V2.Helpers;
using AccessControl_V2_Controller;
using AccessControl_V2_Controller.AccessControlService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace AccessControl_V2.Controls
{
    /// <summary>
    /// Interaction logic for ProductCheckInPopup.xaml
    /// </summary>
    public partial class productcheckinpopup : UserControl, IComponentConnector
    {
        public int memberid;

        /// <summary>
        /// Stored by SetProducts and later read by btn_Click, where the match against "freeze" is
        /// case-sensitive.
        /// </summary>
        public string FalseMessage;

        List<Ac_AccessVerification> lstAc_AccessVerification;

        AccessControl_V2_Wrapper ClientWrapper = new AccessControl_V2_Wrapper();

        BrushConverter converter = new System.Windows.Media.BrushConverter();

        public event EventHandler UserControlCloseButtonClicked;
     
        /// <summary>
        /// Re-evaluated on every read through Common.getActiveWindow, so two reads within one
        /// method may return different windows.
        /// </summary>
        public WinMaster winMain
        {
            get
            {
                return Common.getActiveWindow();
            }
        }
        /// <summary>
        /// Also resolved on every read; the methods below cast it to WinMaster, so any other window
        /// type throws InvalidCastException there.
        /// </summary>
        public Window winMainInactive
        {
            get
            {
                return Common.getInactiveWindow();
            }
        }

        public productcheckinpopup()
        {
            InitializeComponent();

        }
        #region UserControl Close event

        //Call the method to raise the event from somewhere in your code 

        private void OnUserControlCloseButtonClick()
        {
            //The null check is important since other wont subscribe the event and will result in null
            if (UserControlCloseButtonClicked != null)
            {
                // Invoked without copying the delegate to a local first, so this relies on the
                // event being used only from the UI thread.
                UserControlCloseButtonClicked(this, EventArgs.Empty);
            }
        }

        #endregion


       

        /// <summary>
        /// Can be called again on the same instance, because both panels are cleared before new
        /// content is added.
        /// </summary>
        public void SetProducts(List<Ac_AccessVerification> Ac_AccessVerificationCollection, string falseMessage)
        {

            lstAc_AccessVerification = Ac_AccessVerificationCollection;

            FalseMessage = falseMessage;


            #region Type Buttons
            // Clearing first stops buttons from an earlier call from piling up next to the new
            // ones.
            spbuttonType.Children.Clear();

            LinearGradientBrush brush = new LinearGradientBrush();
            // StartPoint at the bottom and EndPoint at the top make the gradient run upward, so
            // offset 0 is the lower edge.
            brush.StartPoint = new Point(0.5, 1);
            brush.EndPoint = new Point(0.5, 0);

            #endregion

            spContainer.Children.Clear();

            DockPanel dp = new DockPanel();

            TextBlock msg = new TextBlock()
            {
                FontSize = 12,
                Margin = new Thickness(5, 0, 5, 0),
                VerticalAlignment = VerticalAlignment.Center,
                Foreground = converter.ConvertFromString("#F3A00D") as Brush
            };
            msg.Text = "Which membership you would like to active ?";

           

            // An empty list adds no buttons and leaves spbuttonType's visibility as it was,
            // because the loop runs only inside this check.
            if (Ac_AccessVerificationCollection.Count > 0)
            {
                for (int i = 0; i < Ac_AccessVerificationCollection.Count; i++)
                {
                    // The Tag holds MemberProductInfoId as a string, so a click handler can tell
                    // which product was chosen. For example, id 42 becomes Tag "42".
                    Button btn = new Button()
                    {
                        Tag = Convert.ToString(Ac_AccessVerificationCollection.ElementAt(i).MemberProductInfoId),
                        Width = 75,
                        Height = 30,
                        Margin = new Thickness(0, 0, 5, 0),
                        Content = Convert.ToString(Ac_AccessVerificationCollection.ElementAt(i).ProductName)
                    };
                    btn.Click += new RoutedEventHandler(btn_Click);
                    btn.SetResourceReference(Button.StyleProperty, "ButtonStyle");
                    spbuttonType.Children.Add(btn);
                }
                spbuttonType.Visibility = System.Windows.Visibility.Visible;
            }
            // Uses a resource reference instead of literal text, so the title follows whatever the
            // "infomessage" resource resolves to at runtime.
            txtMessageTitle.SetResourceReference(TextBlock.TextProperty, "infomessage");
            brdPopup.Background = converter.ConvertFromString("#F8F5D4") as Brush;
            ImgError.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AccessControl_V2;component/Images/info.png", UriKind.Relative)); ;
            
            // The chained assignment gives the border and the title the same brush instance.
            brdPopup.BorderBrush = txtMessageTitle.Foreground = converter.ConvertFromString("#F3A00D") as Brush;

            // Both stops sit at offset 0.5, so there is no blend. The lower half is the first
            // color and the upper half is the second, split sharply at the middle.
            brush.GradientStops.Add(new GradientStop() { Offset = 0.5, Color = (Color)ColorConverter.ConvertFromString("#F3A00D") });
            brush.GradientStops.Add(new GradientStop() { Offset = 0.5, Color = (Color)ColorConverter.ConvertFromString("#7C8556") });

            messageSplit.Background = brush;

            dp.Children.Add(msg);
            spContainer.Children.Add(dp);
            PopUpMessage.IsOpen = true;

            if (winMain != null)
                winMain.IsEnabled = false;

            if (winMainInactive != null)
            {
                winMainInactive.IsEnabled = false;
                // Requires the inactive window's frame to hold a Page. That Page's name scope is
                // searched for the popup instance, which may not exist on it.
                productcheckinpopup ucproductcheckin = ((System.Windows.Controls.Page)((WinMaster)winMainInactive).frmContent.Content).FindName("ucproductcheckinpopup") as productcheckinpopup;
                if (ucproductcheckin != null)
                    ucproductcheckin.PopUpMessage.IsOpen = true;
            }



        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            if (FalseMessage.Contains("freeze"))
            {
            }

            else
            {
            }

        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (winMain != null)
            {
                winMain.ctlloading.Visibility = Visibility.Collapsed;
                winMain.IsEnabled = true;
                // RaiseRoutedEventArgs marks a click raised by the other window's instance. Such
                // clicks skip the mirroring step, so the two popups do not keep raising clicks on
                // each other.
                if (!(e is RaiseRoutedEventArgs))
                {
                    productcheckinpopup ucproductcheckinpopup = ((System.Windows.Controls.Page)winMain.frmContent.Content).FindName("ucproductcheckinpopup") as productcheckinpopup;
                    if (ucproductcheckinpopup != null)
                    ucproductcheckinpopup.PopUpMessage.IsOpen = false;
                }
            }
            if (winMainInactive != null)
            {
                winMainInactive.IsEnabled = true;
                ((WinMaster)winMainInactive).ctlloading.Visibility = Visibility.Collapsed;

                if (!(e is RaiseRoutedEventArgs))
                {
                    productcheckinpopup ucproductcheckinpopup = ((System.Windows.Controls.Page)((WinMaster)winMainInactive).frmContent.Content).FindName("ucproductcheckinpopup") as productcheckinpopup;
                    if (ucproductcheckinpopup != null)
                    {
                        // The second argument is passed through to RaiseRoutedEventArgs. Because
                        // of the type check above, the other instance only re-enables its windows
                        // and hides loading before raising its own close event.
                        ucproductcheckinpopup.btnClose.RaiseEvent(new RaiseRoutedEventArgs(Button.ClickEvent, true));
                        ucproductcheckinpopup.PopUpMessage.IsOpen = false;
                    }
                }
            }
            // Runs on both the clicked instance and any mirrored instance, so subscribers on each
            // one are notified.
            OnUserControlCloseButtonClick();
        }

    }
}
