/*
 * Page that builds its XAML components and holds a service wrapper plus collections of access
 * verifications and member time stamps; its two button click handlers and its time-control text
 * handler have empty bodies, so those events do nothing.
 */
using System;
using System.Collections.Generic;
using AccessControl_V2.Controls;
using AccessControl_V2.Entity;
using AccessControl_V2.Helpers;
using AccessControl_V2_Controller;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Interop;
using AccessControl_V2_Controller.Common;
using AccessControl_V2_Controller.AccessControlService;
using System.Windows.Ink;
namespace AccessControl_V2.View
{
    /// <summary>
    /// Interaction logic for TestPage.xaml
    /// </summary>
    public partial class TestPage : Page
    {
        /// <summary>
        /// Created as soon as the page is constructed, before InitializeComponent, since field
        /// initializers run first.
        /// </summary>
        AccessControl_V2_Wrapper ClientWrapper = new AccessControl_V2_Wrapper();

        /// <summary>
        /// Both lists start empty and nothing on this page adds to them.
        /// </summary>
        List<Ac_AccessVerification> Ac_AccessVerificationCollection = new List<Ac_AccessVerification>();
        List<Ac_MemberTimeStamp> Ac_MemberTimeStampCollection = new List<Ac_MemberTimeStamp>();
        public TestPage()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {

        }

        private void timectrlcreate_TimeUserControlTextChanged(object sender, EventArgs e)
        {

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
           
                
        }
    }
}
