/*
 * Runs the first step of registration. The operator types an alphanumeric registration id, then
 * presses Enter or the Enter label. The page looks up the customer record and either shows an
 * error popup or opens the member or staff confirmation page, chosen by the record type. When the
 * local record has no ClientID, the id is first synced on a background thread through the shared
 * proxy, and the result is handled in Sync_Complete on the UI dispatcher. The page also mirrors
 * itself onto the page shown in the other window: it binds the two id boxes together and replays
 * each Enter there with a RaiseMouseButtonEventArgs carrying the outcome.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Shapes;
using AccessControl_V2.Entity;
using AccessControl_V2.Controler;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Threading;
using AccessControl_V2_Controller;
using AccessControl_V2.Helpers;
using AccessControl_V2_Controller.Common;

namespace AccessControl_V2.View.Registration
{
    /// <summary>
    /// Interaction logic for MemberRegistration.xaml
    /// </summary>
    public partial class MemberRegistration : Page
    {
        /// <summary>
        /// Customer record from the latest lookup. On a mirrored page the other page assigns it
        /// before the replayed Enter reads it.
        /// </summary>
        CustomerInformation objCustomerInformation;
        /// <summary>
        /// Background sync thread, kept so Page_Unloaded can abort it; null until the first sync
        /// starts.
        /// </summary>
        Thread MemberUserSysncProcess = null;
        public Application current
        {
            get { return Application.Current; }
        }
        public WinMaster winActive {
            get
            {
                return AccessControl_V2.Helpers.Common.getActiveWindow();
            }
    }

    public Window WinInactive{
        get
        {
    return AccessControl_V2.Helpers.Common.getInactiveWindow();
        }
    }
    
    /// <summary>
    /// Progress object handed to the proxy's sync call.
    /// </summary>
    public AccessControl_V2_Controller.Common.PrgressStatus pstatus = new AccessControl_V2_Controller.Common.PrgressStatus();
    /// <summary>
    /// Captured when the page is constructed, so Sync_Complete, raised from the sync thread, can
    /// post its UI work to the thread that built the page.
    /// </summary>
    private Dispatcher _mainDispatcher = Dispatcher.CurrentDispatcher;
    private WinMaster _WinMaster = null;
    /// <summary>
    /// Set by the other page after it has bound the two id boxes, so this page's Loaded handler
    /// does not bind them again.
    /// </summary>
    bool isloaded = false;
        /// <summary>
        /// Outcome of the last Enter. It is passed to the mirrored page inside the raised event
        /// args, and Sync_Complete checks it to decide whether to copy the error there.
        /// </summary>
        bool isSuccess = true;
    /// <summary>
    /// True while an unknown id is being synced. It stops the immediate mirroring at the end of
    /// lblEnter_MouseUp, because Sync_Complete updates the other window itself.
    /// </summary>
    bool IsSync = false;
    /// <summary>
    /// Resource keys of the errors to show. On the mirrored page this field is replaced by this
    /// page's list instance.
    /// </summary>
    private List<string> errorList = new List<string>();
    private BrushConverter converter = new BrushConverter();
    AccessControl_V2_Controller.AC_ProxyContainer ProxySingleton = AccessControl_V2_Controller.AC_ProxyContainer.GetInstance();
    public MemberRegistration()
    {
        InitializeComponent();
        txtRegistrationId.Focus();
        // Remembers the window that was active when the page was built.
        _WinMaster = winActive;

    }

    private void MemberRegistration_Loaded(object sender, RoutedEventArgs e)
    {
        // Moves the caret to the end of the id whenever keyboard focus enters or leaves the page.
        this.IsKeyboardFocusWithinChanged += (objSender, args) =>
        {
            this.txtRegistrationId.CaretIndex = this.txtRegistrationId.Text.Length;
        };

        if (!isloaded)
        {
            // The id boxes are bound only when a second, distinct window exists and it currently
            // shows a MemberRegistration.
            if (this.WinInactive != null)
            {
                if (this.winActive.Tag != this.WinInactive.Tag)
                {
                    MemberRegistration MemberRegistrationInactive = ((WinMaster)this.WinInactive).frmContent.Content as MemberRegistration;

                    if (MemberRegistrationInactive != null)
                    {
                        // Two TwoWay bindings, one set on each box with the other box as source,
                        // so typing in either window shows in both.
                        Binding b1 = new Binding();
                        b1.Source = this.txtRegistrationId;
                        b1.Path = new PropertyPath("Text");
                        b1.Mode = BindingMode.TwoWay;
                        MemberRegistrationInactive.txtRegistrationId.SetBinding(TextBox.TextProperty, b1);

                        Binding b3 = new Binding();
                        b3.Source = MemberRegistrationInactive.txtRegistrationId;
                        b3.Path = new PropertyPath("Text");
                        b3.Mode = BindingMode.TwoWay;
                        this.txtRegistrationId.SetBinding(TextBox.TextProperty, b3);
                        MemberRegistrationInactive.isloaded = true;
                    }

                }
            }

        }
    }

    private void txt_LostFocus(object sender, RoutedEventArgs e)
    {
        // Detaches the on-screen keypad from the box and disables it until another box gets focus.
        ucKeypad.txtKey = null;
        ucKeypad.grdKeyPad.IsEnabled = false;   
    }

    private void txt_GotFocus(object sender, RoutedEventArgs e)
    {
        ucKeypad.grdKeyPad.IsEnabled = true;

        // Keypad presses go to the box that just got focus.
        ucKeypad.txtKey = (TextBox)sender;
       }

    private void lblEnter_MouseUp(object sender, MouseButtonEventArgs e)
    {
        // RaiseMouseButtonEventArgs marks an Enter replayed from the other window. No lookup is
        // done here: the record and error list already set by that page decide whether to navigate
        // or show the error.
        if (e is AccessControl_V2.Helpers.RaiseMouseButtonEventArgs)
        {
            if (this.WinInactive != null)
            {
                if(this.WinInactive.Tag != this.winActive.Tag)
                {
                    AccessControl_V2.Helpers.RaiseMouseButtonEventArgs args = (AccessControl_V2.Helpers.RaiseMouseButtonEventArgs)e;
                    if (args.IsSuccess)
                    {
                        // This replayed path accepts lower-case record types as well as
                        // capitalized ones.
                        if (this.objCustomerInformation.RecordType == "Member" || this.objCustomerInformation.RecordType == "member")
                        {
                            MemberRegistration_Confirmation optForm = new MemberRegistration_Confirmation(txtRegistrationId.Text.Trim());
                            this.NavigationService.Navigate(optForm);
                        }
                        else if (this.objCustomerInformation.RecordType == "User" || this.objCustomerInformation.RecordType == "user")
                        {
                            StaffRegistration_Confirmation frmOption = new StaffRegistration_Confirmation(txtRegistrationId.Text.Trim());
                            this.NavigationService.Navigate(frmOption);
                        }
                    }
                    else
                    {
                        ucSuccessErrorPopUp.SetError(errorList);
                    }
                }
           
            }
        }
        else
        {
            // Real clicks and Enter keys land here. An id that is empty after trimming goes
            // straight to the null-id error.
            if (!string.IsNullOrEmpty(txtRegistrationId.Text.Trim()))
            {
                winActive.ctlloading.Visibility = Visibility.Visible;
                // The loading indicator stays visible until the known-record branch below finishes
                // or Sync_Complete runs.
                objCustomerInformation = AccessControl_V2.Controler.MemberInformation.GetCustomerInformation(txtRegistrationId.Text.Trim());
                // A record with no ClientID is treated as not yet present locally, so it is synced
                // before anything is shown.
                if (objCustomerInformation.ClientID == null)
                {
                    IsSync = true;
                    // Both pages stay disabled until Sync_Complete re-enables them, which blocks a
                    // second Enter during the sync.
                    this.IsEnabled = false;
                    if (this.WinInactive != null)
                    {
                        if (this.winActive.Tag != this.WinInactive.Tag)
                        {
                            ((Page)((WinMaster)this.WinInactive).frmContent.Content).IsEnabled = false;
                        }

                    }
                    // Copied into a local so the thread uses the id as it was typed at this
                    // moment.
                    string enrollmentkey = txtRegistrationId.Text.Trim();

                    MemberUserSysncProcess = new Thread(() =>
                    {
                        ProxySingleton.SubsequentMemberUser_Sync(Convert.ToInt32(AccessControl_V2_Controller.Common.ApplicationVariables.TenantId),
                            Convert.ToInt32(AccessControl_V2_Controller.Common.ApplicationVariables.MachineId),
                            AccessControl_V2_Controller.Common.ApplicationVariables.MachineKey,
                            enrollmentkey, pstatus);
                        if (_WinMaster == null)
                            _WinMaster = this.winActive;
                    });

                    MemberUserSysncProcess.IsBackground = true;
                    // The handler is subscribed for each sync, and Sync_Complete removes it again
                    // when it finishes.
                    ProxySingleton.SubsequentMemberUserSync_Complete += new AC_ProxyContainer.SubsequentMemberUserSync_EventHandler(Sync_Complete);
                    MemberUserSysncProcess.Start();

                }
                else
                {
                    IsSync = false;
                    // A true result means the id is already registered, so the member or user
                    // "already registered" error is shown. For any other record type the list
                    // stays empty.
                    if (AccessControl_V2_Controller.Common.Common.getMemberRegisrationStatus(txtRegistrationId.Text.Trim()))
                    {
                        errorList.Clear();
                        isSuccess = false;
                        if (objCustomerInformation.RecordType == "Member")
                            errorList.Add("errorMemberAlreadyRegistered");
                        else if (objCustomerInformation.RecordType == "User")
                            errorList.Add("errorUserAlreadyRegistered");

                        ucSuccessErrorPopUp.SetError(errorList);

                    }
                    else
                    {   
                        isSuccess = true; 
                        // In this branch only the exact strings Member and User lead to
                        // navigation.
                        if (objCustomerInformation.RecordType == "Member")
                        {
                            MemberRegistration_Confirmation optForm = new MemberRegistration_Confirmation(txtRegistrationId.Text.Trim());
                            this.NavigationService.Navigate(optForm);
                        }
                        else if (objCustomerInformation.RecordType == "User")
                        {
                            StaffRegistration_Confirmation frmOption = new StaffRegistration_Confirmation(txtRegistrationId.Text.Trim());
                            this.NavigationService.Navigate(frmOption);
                        }
                    }

                    winActive.ctlloading.Visibility = Visibility.Collapsed;
                }
         

            }
            else
            {
                errorList.Clear();
                isSuccess = false;
                errorList.Add("errornullregistrationid");
                ucSuccessErrorPopUp.SetError(errorList);
            }
            // Every outcome except a started sync is mirrored. The other window's
            // MemberRegistration receives this page's error list and record, plus a replayed
            // MouseUp carrying isSuccess, so it shows the same error or opens the same
            // confirmation page.
            if (!IsSync)
            {
                if (this.WinInactive != null)
                {
                    if (this.winActive.Tag != this.WinInactive.Tag)
                    {
                        MemberRegistration MemberRegistrationInactive = ((WinMaster)this.WinInactive).frmContent.Content as MemberRegistration;

                        if (MemberRegistrationInactive != null)
                        {                          
                            MemberRegistrationInactive.errorList = this.errorList;
                            MemberRegistrationInactive.objCustomerInformation = this.objCustomerInformation;
                            MemberRegistrationInactive.lblEnter.RaiseEvent(new AccessControl_V2.Helpers.RaiseMouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left, this.isSuccess)
                            {
                                RoutedEvent = Mouse.MouseUpEvent,
                                Source = this
                            });
                            
                        }
                    }
                }
            }
       
        }
    }

    /// <summary>
    /// Runs on the sync thread, so all its work is posted to _mainDispatcher. It hides the loading
    /// indicator, re-enables both pages and looks the id up again. It then shows an error or
    /// navigates both windows directly instead of replaying a click.
    /// </summary>
    private void Sync_Complete(string message)
    {

        _mainDispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
           {
               winActive.ctlloading.Visibility = Visibility.Collapsed;
               this.IsEnabled = true;
               if (this.WinInactive != null)
               {
                   if (this.winActive.Tag != this.WinInactive.Tag)
                   {
                       WinMaster winInctive = (WinMaster)this.WinInactive;
                       winInctive.ctlloading.Visibility = Visibility.Collapsed;
                       ((Page)winInctive.frmContent.Content).IsEnabled = true;

                   }
               }

               objCustomerInformation = AccessControl_V2.Controler.MemberInformation.GetCustomerInformation(txtRegistrationId.Text.Trim());
               // A ClientID that is still missing after the sync means the id does not exist,
               // which produces the "does not exist" error.
               if (objCustomerInformation.ClientID != null)
               {
                   if (AccessControl_V2_Controller.Common.Common.getMemberRegisrationStatus(txtRegistrationId.Text))
                   {
                       errorList.Clear();
                       isSuccess = false;
                       if (objCustomerInformation.RecordType == "Member" || objCustomerInformation.RecordType == "member")
                           errorList.Add("errorMemberAlreadyRegistered");
                       else if (objCustomerInformation.RecordType == "User" || objCustomerInformation.RecordType == "user")
                           errorList.Add("errorUserAlreadyRegistered");

                       ucSuccessErrorPopUp.SetError(errorList);

                   }
                   else
                   {
                       isSuccess = true;

                       if (objCustomerInformation.RecordType == "Member" || objCustomerInformation.RecordType == "member")
                       {
                           // Each frame navigates to its own new confirmation page, built from
                           // this page's id.
                           this.NavigationService.Navigate(new MemberRegistration_Confirmation(this.txtRegistrationId.Text.Trim()));

                           if (this.WinInactive != null)
                           {
                               if (this.winActive.Tag != this.WinInactive.Tag)
                               {

                                   ((WinMaster)this.WinInactive).frmContent.Navigate(new MemberRegistration_Confirmation(this.txtRegistrationId.Text.Trim()));

                               }
                           }

                       }
                       else if (objCustomerInformation.RecordType == "User")
                       {
                           // The staff branch here is reached only for the exact string User.
                           this.NavigationService.Navigate(new StaffRegistration_Confirmation(this.txtRegistrationId.Text.Trim()));

                           if (this.WinInactive != null)
                           {
                               if (this.winActive.Tag != this.WinInactive.Tag)
                               {

                                   ((WinMaster)this.WinInactive).frmContent.Navigate(new StaffRegistration_Confirmation(this.txtRegistrationId.Text.Trim()));

                               }
                           }

                       }

                   }               
               }
               else
               {
                   errorList.Clear();
                   errorList.Add("errorregistrationidDoesnotExist");
                   this.isSuccess = false;
                   ucSuccessErrorPopUp.SetError(errorList);
               }
               // On failure the same error list is also shown on the other window's page when that
               // page is a MemberRegistration.
               if (!isSuccess)
               {
                   if (this.WinInactive != null)
                   {
                       if (this.winActive.Tag != this.WinInactive.Tag)
                       {
                           MemberRegistration MemberReg = ((WinMaster)this.WinInactive).frmContent.Content as MemberRegistration;
                           if (MemberReg != null)
                           {
                               MemberReg.ucSuccessErrorPopUp.SetError(errorList);
                           }
                       }
                   }
               }

               // Removing a new delegate with the same target and method detaches the handler
               // added when the sync started, so a later sync does not run this handler twice.
               ProxySingleton.SubsequentMemberUserSync_Complete -= new AC_ProxyContainer.SubsequentMemberUserSync_EventHandler(Sync_Complete);                

           }));

    }

    private void txtRegistrationId_KeyUp(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Return)
        {
            // Enter in the id box acts as a real click on the Enter label, because plain
            // MouseButtonEventArgs take the lookup path.
            lblEnter_MouseUp(this.lblEnter, new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left));
        }
    }

    private void ucKeypad_GotFocus(object sender, RoutedEventArgs e)
    {
        // Focus that lands on the keypad is sent back to the id box.
        txtRegistrationId.Focus();
    }

    private void Page_Unloaded(object sender, RoutedEventArgs e)
    {
        // Aborts a sync thread that may still be running when the page leaves the frame.
        if (MemberUserSysncProcess != null)
        {

            MemberUserSysncProcess.Abort();
        }
    }
    void txtRegistrationId_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        // Marking the input as handled keeps disallowed characters out of the box.
        e.Handled = !IsTextAllowed(e.Text);
    }
    static bool IsTextAllowed(string text)
    {
        // Any character outside A–Z, a–z and 0–9 matches. For example, "AB12" passes, while
        // "AB-12" or a space is rejected.
        Regex regex = new Regex("[^a-zA-Z0-9]+"); //regex that matches disallowed text
        return !regex.IsMatch(text);
    }
}

}
