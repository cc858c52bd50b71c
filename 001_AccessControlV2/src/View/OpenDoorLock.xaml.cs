/*
 * Lets a user open the door by logging in and leaving a comment. The logon and SHA-256 password
 * hash must match a row in ac_users. A comment row with the date, tenant and logon is then
 * inserted. Only when that insert reports affected rows is isGranted set and the dialog closed, so
 * the caller reads isGranted afterwards.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Data.OleDb;
using AccessControl_V2_Controller.Common;
using System.Data;


namespace AccessControl_V2.View
{
    /// <summary>
    /// Interaction logic for OpenDoorLock.xaml
    /// </summary>
    public partial class OpenDoorLock : Window
    {
        #region Class Level Variables
        /// <summary>
        /// Stays false on cancel, failed login, failed insert or exception, so callers can read it
        /// after the window closes.
        /// </summary>
        public bool isGranted = false;
        #endregion

        #region Constructor
        public OpenDoorLock()
        {
            InitializeComponent();
        }
        #endregion

        #region Events of control

        /// <summary>
        /// Clears only the credentials; the comment text is kept.
        /// </summary>
        private void btnClearUserDetails_Click(object sender, RoutedEventArgs e)
        {
            txtUsrName.Text = string.Empty;
            txtUsrPassword.Password = string.Empty;
        }

        private void btnOpenDoor_Click(object sender, RoutedEventArgs e)
        {
            // Trim makes whitespace-only entries count as blank.
            if (txtComments.Text.Trim() == "" || txtUsrName.Text.Trim() == "" || txtUsrPassword.Password.Trim() == "")
            {
                MessageBox.Show("Comments and User Id could not be blank!");
                return;
            }
            using (OleDbConnection conn = Common.getOleDbConnection())
            {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand();
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                // OleDb text commands bind parameters by position, so each AddWithValue order must
                // follow the placeholders' order in the SQL.
                cmd.CommandText = "select * from ac_users where logon=@userid and password=@password";
                cmd.Parameters.AddWithValue("@userid", txtUsrName.Text.Trim());
                // Matches against the stored hash, never the plain password.
                cmd.Parameters.AddWithValue("@password", EncryptPassword(txtUsrPassword.Password.Trim()));
                int ins = 0;
                OleDbDataReader dr = cmd.ExecuteReader();
                // Any matching row is enough; its columns are not read.
                if (!dr.HasRows)
                {
                    MessageBox.Show("User Id does not exist.");
                    return;
                }
                // The reader must be closed before the same connection and command run the insert.
                dr.Close();
                try
                {
                    // Clearing stops the two login values from being bound into the insert's
                    // placeholders.
                    cmd.Parameters.Clear();
                    cmd.CommandText = "Insert into Ac_DoorOpenComments(Comments,CreatedDate,TenantId,Commentsby)Values(@Comments,@CreatedDate,@TenantId,@commentsby)";
                    cmd.Parameters.AddWithValue("@Comments", txtComments.Text.Trim());
                    // DateTime.Today stores the local date at midnight, with no time of day.
                    cmd.Parameters.AddWithValue("@CreatedDate", DateTime.Today);
                    // A non-numeric TenantId throws here and ends in the catch below.
                    cmd.Parameters.AddWithValue("@TenantId", Convert.ToInt32(ApplicationVariables.TenantId));
                    cmd.Parameters.AddWithValue("@CommentsBy", txtUsrName.Text.Trim().ToString());
                    cmd.Connection = conn;
                    ins = cmd.ExecuteNonQuery();
                    if (ins > 0)
                    {
                        isGranted = true;
                        conn.Close();
                        this.Close();
                    }
                    else
                    {
                        conn.Close();
                        isGranted = false;
                        MessageBox.Show("Error in savign data. Door can not be opened.");
                    }
                }
                catch (Exception ex)
                {
                    // The dialog stays open and isGranted is unchanged.
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region Update User Password
        /// <summary>
        /// Hashes the supplied text to create our password.
        /// </summary>
        /// <param name="password">The password entered by the user.</param>
        /// <returns>The hashed password string</returns>
        private string EncryptPassword(string password)
        {
            string encryptedPassword = string.Empty;

            System.Security.Cryptography.SHA256Managed sha = null;

            try
            {
                // Unicode here is UTF-16 little-endian, so "ab" becomes 4 bytes; stored hashes
                // only match if made from the same encoding.
                byte[] psw = System.Text.Encoding.Unicode.GetBytes(password);

                sha = new System.Security.Cryptography.SHA256Managed();
                sha.Initialize();

                psw = sha.ComputeHash(psw);

                // A 32-byte SHA-256 digest always gives a 44-character Base64 string ending in
                // "=".
                encryptedPassword = Convert.ToBase64String(psw);
            }
            finally
            {
                if (sha != null)
                {
                    sha.Clear();
                    sha = null;
                }
            }

            return encryptedPassword;
        }
        #endregion
    }
}
