using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace AldeRix.QuavoLin
{
    public partial class Common
    {
        /// <summary>
        /// EncryptWithKey with the pass phrase given by the caller instead of the DecryptKey setting:
        /// Rijndael, key and IV drawn from the phrase salted with the digits of its length, text as
        /// UTF-16, result as Base64.
        /// </summary>
        public static string EncryptWithKeyNEW(string InputText, string PassPhrase)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();
            byte[] PlainText = Encoding.Unicode.GetBytes(InputText);
            byte[] SaltValue = Encoding.ASCII.GetBytes(PassPhrase.Length.ToString());
            PasswordDeriveBytes SecretKey = new PasswordDeriveBytes(PassPhrase, SaltValue);
            ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor(SecretKey.GetBytes(32), SecretKey.GetBytes(16));
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, Encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(PlainText, 0, PlainText.Length);
            cryptoStream.FlushFinalBlock();
            byte[] CipherBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            return Convert.ToBase64String(CipherBytes);
        }

        /// <summary>
        /// Reverses EncryptWithKeyNEW with the same phrase; input that does not decrypt comes back unchanged.
        /// </summary>
        public static string DecryptWithKeyNEW(string InputText, string PassPhrase)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();
            string DecryptedData = null;
            try
            {
                byte[] EncryptedData = Convert.FromBase64String(InputText);
                byte[] SaltValue = Encoding.ASCII.GetBytes(PassPhrase.Length.ToString());
                PasswordDeriveBytes SecretKey = new PasswordDeriveBytes(PassPhrase, SaltValue);
                ICryptoTransform Decryptor = RijndaelCipher.CreateDecryptor(SecretKey.GetBytes(32), SecretKey.GetBytes(16));
                MemoryStream memoryStream = new MemoryStream(EncryptedData);
                CryptoStream cryptoStream = new CryptoStream(memoryStream, Decryptor, CryptoStreamMode.Read);
                byte[] PlainText = new byte[EncryptedData.Length];
                int DecryptedCount = cryptoStream.Read(PlainText, 0, PlainText.Length);
                memoryStream.Close();
                cryptoStream.Close();
                DecryptedData = Encoding.Unicode.GetString(PlainText, 0, DecryptedCount);
            }
            catch
            {
                DecryptedData = InputText;
            }
            return DecryptedData;
        }
    }
}
