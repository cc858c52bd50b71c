/*
 * Holds the addressing, content and connection details of one outgoing email as settable
 * properties, then hands them to the shared Common mail helpers. A caller fills the properties
 * first and then calls either SendMail or SendMailWithoutSMTP. SendMail forwards the recipient,
 * content, header, tenant and attachments. SendMailWithoutSMTP forwards the same values plus a
 * sender address and BCC. Values stay on the instance between calls, so a reused instance sends
 * whatever was last assigned to each property.
 */
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using System.Data.Common;
using System.Data.OleDb;
using MySql.Data.MySqlClient;

namespace AldeRix.QuavoLin
{
    internal class GripThreadingBLL
    {
        /// <summary>
        /// Starts as an empty table, so dtMember returns a usable DataTable rather than null until
        /// a caller replaces it.
        /// </summary>
        private DataTable _dt = new DataTable();
        private string _MailemailId;
        private string _mailContent;
        private string _mailheader;
        private string _mailTenantID;
        /// <summary>
        /// Both send methods pass this field itself, so the helper receives the same array
        /// instance, and later changes to it by either side are shared.
        /// </summary>
        private string[] _mailAttachment;
        private string _mailFromId;
        private string _strPassword;
        private string _strPortNo;
        private string _strSMTP;
        private string _strBatch;
        /// <summary>
        /// A bool field that defaults to false, so isSSLRequired reads false unless a caller sets
        /// it.
        /// </summary>
        private bool _strSSL;
        private string _loggedInUserId;
        private string _tenantId;
        private string _accessKey;
        private string _AccessSecret;
        private string _Provider;
        private string _receipients;
        private string _bcc;

        public string EmailID
        {
            get { return _MailemailId; }
            set { _MailemailId = value; }
        }

        public string[] MailAttachment
        {
            get { return _mailAttachment; }
            set { _mailAttachment = value; }
        }

        public string MailContent
        {
            get { return _mailContent; }
            set { _mailContent = value; }
        }

        public string MailHeader
        {
            get { return _mailheader; }
            set { _mailheader = value; }
        }

        public string MailTenantID
        {
            get { return _mailTenantID; }
            set { _mailTenantID = value; }
        }

        public string MailFromId
        {
            get { return _mailFromId; }
            set { _mailFromId = value; }
        }

        public string strPassword
        {
            get { return _strPassword; }
            set { _strPassword = value; }
        }

        public string portNo
        {
            get { return _strPortNo; }
            set { _strPortNo = value; }
        }

        public string smtpServer
        {
            get { return _strSMTP; }
            set { _strSMTP = value; }
        }


        public DataTable dtMember
        {
            get { return _dt; }
            set { _dt = value; }
        }


        public string Batch
        {
            get { return _strBatch; }
            set { _strBatch = value; }
        }

        public bool isSSLRequired
        {
            get { return _strSSL; }
            set { _strSSL = value; }
        }

        public string loggedInUser
        {
            get { return _loggedInUserId; }
            set { _loggedInUserId = value; }
        }

        public string tenantId
        {
            get { return _tenantId; }
            set { _tenantId = value; }
        }

        public string AccesssKey
        {
            get { return _accessKey; }
            set { _accessKey = value; }
        }

        public string AccesssSecret
        {
            get { return _AccessSecret; }
            set { _AccessSecret = value; }
        }

        public string Provider
        {
            get { return _Provider; }
            set { _Provider = value; }
        }

        public string Receipient
        {
            get { return _receipients; }
            set { _receipients = value; }
        }


        public string BCC
        {
            get { return _bcc; }
            set { _bcc = value; }
        }





        public void SendMail()
        {
            // Arguments go in the order EmailID, MailContent, MailHeader, MailTenantID,
            // attachments; MailFromId and BCC are not passed on this path.
            PRITANIX.Core.Common.SendMail(EmailID, MailContent, MailHeader, MailTenantID, _mailAttachment);
        }

        public void SendMailWithoutSMTP()
        {
            // Same values as SendMail, with MailFromId placed ahead of EmailID and BCC added last;
            // BCC is null unless a caller has set it.
            PRITANIX.Core.Common.SendMailWithAnyMailId(MailFromId, EmailID, MailContent, MailHeader, MailTenantID, _mailAttachment, BCC);
        }
    }
}
