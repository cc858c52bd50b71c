/*
 * Validates payer form fields for a payment request and builds hash strings. Three validators run
 * the same ordered chain of regex checks and stop at the first failure: email, phone, first and
 * last name, then the optional address, city, state, country and PIN, then amount. They differ in
 * the amount pattern and in what they return. validatepost returns the string "True" or "False"
 * through createsendBack, and the other two return an empty string or a user-facing message. The
 * hashing helpers turn UTF-8 text into lowercase hex SHA-256, MD5 or CRC32 digests, and
 * AirpayValidateCRCCode compares a CRC32 with a decimal key.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Crc32 = Force.Crc32.Crc32Algorithm;

namespace AldeRix.QuavoLin
{
      public class AirpayApi
    {
        private static string sendBack = "";
        /// <summary>
        /// Receives the short failure code from validatepost, for example "VE" or "VPIN", through
        /// the assignments written inside its createsendBack calls. Being static, it holds the last
        /// code written by any caller.
        /// </summary>
        private static string error = "";
        private static string id = "";
        private static string value = "";
        private static string action = "";

        /// <summary>
        /// Hashes the UTF-8 bytes of ClearString with SHA-256 and returns the 32-byte digest as 64
        /// lowercase hex characters, two per byte from the "x2" format.
        /// </summary>
        public static string EncryptSHA256Managed(string ClearString)
        {
            UTF8Encoding objUtf8Encoding = new UTF8Encoding();

             byte[] clearBytes = objUtf8Encoding.GetBytes(ClearString);
             HashAlgorithm sha = new System.Security.Cryptography.SHA256Managed();
            byte[] hashedBytes = sha.ComputeHash(clearBytes);
            StringBuilder ret = new StringBuilder(hashedBytes.Length);
            for (int i = 0; i < hashedBytes.Length; i++)
            {
                ret.Append(hashedBytes[i].ToString("x2"));
            }
            return ret.ToString();
        }


        /// <summary>
        /// Checks the payer fields in a fixed order and returns at the first failure, so each call
        /// reports only one problem. The result is "True" when every check passes and "False"
        /// otherwise, and the specific reason is left in the static error field. Absent values must
        /// be passed as empty strings: a null email gets past the blank check and throws at
        /// sEmail.Length.
        /// </summary>
        public static string validatepost(string sEmail, string sPhone, string sFName, string sLName, string sAddress, string sCity, string sState, string sCountry, string sPincode, string sAmount, string sOrderId)
        {
            // The combined code "ALL" applies only when all five required fields are empty. If any
            // one is filled, the remaining blanks are caught one by one below; for example, a
            // missing phone with an email present yields "BP".
            if ((sEmail == "") && (sPhone == "") && (sFName == "") && (sLName == "") && (sAmount == ""))
            {
                return createsendBack(error = "ALL", "error.aspx");
            }
            if (sEmail == "")
            {
                return createsendBack(error = "E", "error.aspx");
            }
            // Emails longer than 50 characters are rejected before the pattern runs.
            if (System.Convert.ToInt32(sEmail.Length) > 50)
                return createsendBack(error = "VE", "error.aspx");
            else
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){2,3})+)$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sEmail);
                if (!match.Success)
                    return createsendBack(error = "VE", "error.aspx");
            }

            if (sPhone == "")
            {
                return createsendBack(error = "BP", "error.aspx");
            }
            else
            {
                // The phone number must be 8 to 15 digits only, so a leading plus sign, spaces or
                // dashes produce "VBP".
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([0-9]{8,15})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sPhone);
                if (match.Success)
                {
                }
                else
                {
                    return createsendBack(error = "VBP", "error.aspx");
                }
            }

            if (sFName == "")
            {
                return createsendBack(error = "FN", "error.aspx");
            }
            else
            {
                // Names allow 1 to 50 ASCII letters or digits, with no spaces, hyphens or
                // apostrophes.
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{1,50})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sFName);
                if (match.Success)
                {
                }
                else
                {
                    return createsendBack(error = "VFN", "error.aspx");
                }
            }
            if (sLName == "")
            {
                return createsendBack(error = "LN", "error.aspx");
            }
            else
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{1,50})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sLName);
                if (!match.Success)
                    return createsendBack(error = "VLN", "error.aspx");
            }
            // Address, city, state, country and PIN are optional: each is checked only when it is
            // non-empty, so a blank value passes.
            if (sAddress != "")
            {
                // Allows 4 to 255 characters drawn from letters, digits, space and , ; . # $ / ( )
                // -, where the hyphen at the end of the class is literal.
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex(@"^([a-zA-Z0-9,;.#$/\( )-]{4,255})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sAddress);
                if (!match.Success)
                {
                    return createsendBack(error = "VADD", "error.aspx");
                }
            }
            if (sCity != "")
            {
                // City, state and country each take 2 to 50 letters or digits, so a two-word name
                // is rejected because spaces are not allowed.
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{2,50})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sCity);
                if (!match.Success)
                {
                    return createsendBack(error = "VCIT", "error.aspx");
                }
            }
            if (sState != "")
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{2,50})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sState);
                if (!match.Success)
                {
                    return createsendBack(error = "VSTA", "error.aspx");
                }
            }
            if (sCountry != "")
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{2,50})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sCountry);
                if (!match.Success)
                {
                    return createsendBack(error = "VCON", "error.aspx");
                }
            }
            if (sPincode != "")
            {
                // The PIN takes 4 to 8 letters or digits.
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{4,8})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sPincode);
                if (!match.Success)
                {
                    return createsendBack(error = "VPIN", "error.aspx");
                }
            }
            if (sAmount == "")
            {
                return createsendBack(error = "A", "error.aspx");
            }
            else
            {

                // The amount must have 1 to 6 whole digits, a dot and 1 or 2 decimals. "100.00"
                // and "5.5" pass, while "100", "1,000.00" and "1234567.00" fail.
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex(@"^\d{1,6}\.\d{1,2}$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sAmount);
                if (!match.Success)
                    return createsendBack(error = "VA", "error.aspx");
            }

            // Yields "True" from bool.ToString, the counterpart of the "False" that createsendBack
            // returns.
            return true.ToString();
        }




        /// <summary>
        /// Runs the same ordered checks as validatepost but returns an empty string on success and
        /// a readable message for the first failing field. It also accepts a looser amount format.
        /// </summary>
        public static string validateAirpaypost(string sEmail, string sPhone, string sFName, string sLName, string sAddress, string sCity, string sState, string sCountry, string sPincode, string sAmount, string sOrderId)
        {
            StringBuilder strErrors = new StringBuilder();
            if ((sEmail == "") && (sPhone == "") && (sFName == "") && (sLName == "") && (sAmount == ""))
            {
                return "Email,PhoneNo,Fname,Lname,Amount cannot be blank.";
            }
            if (sEmail == "")
            {
                return "Email cannot be blank.";
            }
            else if (System.Convert.ToInt32(sEmail.Length) > 50)
            {
                return "Please enter valid email.";
            }
            else
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){2,3})+)$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sEmail);
                if (!match.Success)
                    return "Please enter valid email.";
            }

            if (sPhone == "")
            {
                return "Please enter phone number.";
            }
            else
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([0-9]{8,15})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sPhone);
                if (match.Success)
                {
                }
                else
                {
                    return "Please enter valid phone number.";
                }
            }

            if (sFName == "")
            {
                return "Please enter first name.";
            }
            else
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{1,50})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sFName);
                if (match.Success)
                {
                }
                else
                {
                    return "Please enter valid first name.";
                }
            }
            if (sLName == "")
            {
                return "Please enter last name.";
            }
            else
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{1,50})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sLName);
                if (!match.Success)
                    return "Please enter valid last name.";
            }
            if (sAddress != "")
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex(@"^([a-zA-Z0-9,;.#$/\( )-]{4,255})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sAddress);
                if (!match.Success)
                {
                    return "Please enter valid address.";
                }
            }
            if (sCity != "")
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{2,50})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sCity);
                if (!match.Success)
                {
                    return "Please enter valid City Name.";
                }
            }
            if (sState != "")
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{2,50})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sState);
                if (!match.Success)
                {
                    return "Please enter valid State";
                }
            }
            if (sCountry != "")
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{2,50})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sCountry);
                if (!match.Success)
                {
                    return "Please enter valid Country Name.";
                }
            }
            if (sPincode != "")
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{4,8})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sPincode);
                if (!match.Success)
                {
                    return "Please enter valid PIN.";
                }
            }
            if (sAmount == "")
            {
                return "Please enter amount.";
            }
            else
            {

                // Accepts optional surrounding whitespace, then digits with commas and up to two
                // decimals, or a bare decimal part. "1,000", "100", "100.5" and ".75" all pass,
                // whereas "100.123" fails.
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex(@"^\s*?([\d\,]+(\.\d{1,2})?|\.\d{1,2})\s*$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sAmount);
                if (!match.Success)
                    return "Please enter valid amount.";
            }

            // An empty string means every check passed.
            return "";
        }

        /// <summary>
        /// Variant for a standing-instruction payment. The all-blank guard also covers token, order
        /// id and payment mode. The amount uses the strict dotted pattern of validatepost rather
        /// than the comma-tolerant one, so "100" is rejected here but accepted by
        /// validateAirpaypost.
        /// </summary>
        public static string validateAirpaypostForStandingInstruction(string sEmail, string sPhone, string sFName, string sLName, string sAddress, string sCity, string sState, string sCountry, string sPincode, string sAmount, string sOrderId, string sToken, string sPaymentmode)
        {
            StringBuilder strErrors = new StringBuilder();
            // The combined message is returned only if all eight fields are empty; otherwise the
            // per-field checks below report the first problem.
            if ((sToken == "") && (sEmail == "") && (sPhone == "") && (sFName == "") && (sLName == "") && (sOrderId == "") && (sAmount == "") && (sPaymentmode == ""))
            {
                return "Token,Email,PhoneNo,Fname,Lname,OrderId,Amount,PaymentMode cannot be blank.";
            }
            if (sEmail == "")
            {
                return "Email cannot be blank.";
            }
            else if (System.Convert.ToInt32(sEmail.Length) > 50)
            {
                return "Please enter valid email.";
            }
            else
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){2,3})+)$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sEmail);
                if (!match.Success)
                    return "Please enter valid email.";
            }

            if (sPhone == "")
            {
                return "Please enter phone number.";
            }
            else
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([0-9]{8,15})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sPhone);
                if (match.Success)
                {
                }
                else
                {
                    return "Please enter valid phone number.";
                }
            }

            if (sFName == "")
            {
                return "Please enter first name.";
            }
            else
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{1,50})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sFName);
                if (match.Success)
                {
                }
                else
                {
                    return "Please enter valid first name.";
                }
            }
            if (sLName == "")
            {
                return "Please enter last name.";
            }
            else
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{1,50})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sLName);
                if (!match.Success)
                    return "Please enter valid last name.";
            }
            if (sAddress != "")
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex(@"^([a-zA-Z0-9,;.#$/\( )-]{4,255})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sAddress);
                if (!match.Success)
                {
                    return "Please enter valid address.";
                }
            }
            if (sCity != "")
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{2,50})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sCity);
                if (!match.Success)
                {
                    return "Please enter valid City Name.";
                }
            }
            if (sState != "")
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{2,50})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sState);
                if (!match.Success)
                {
                    return "Please enter valid State";
                }
            }
            if (sCountry != "")
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{2,50})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sCountry);
                if (!match.Success)
                {
                    return "Please enter valid Country Name.";
                }
            }
            if (sPincode != "")
            {
                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9]{4,8})$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sPincode);
                if (!match.Success)
                {
                    return "Please enter valid PIN.";
                }
            }
            if (sAmount == "")
            {
                return "Please enter amount.";
            }
            else
            {

                System.Text.RegularExpressions.Regex urlregex = new System.Text.RegularExpressions.Regex(@"^\d{1,6}\.\d{1,2}$");
                System.Text.RegularExpressions.Match match = urlregex.Match(sAmount);
                if (!match.Success)
                    return  "Please enter valid amount.";
            }

            return "";
        }

        /// <summary>
        /// Ignores both arguments and always returns "False". validatepost passes the failure code
        /// only as a side effect, by assigning it to the static error field inside the argument
        /// expression.
        /// </summary>
        public static string createsendBack(string err, string action)
        {

            return false.ToString();

        }

        /// <summary>
        /// Returns the MD5 digest of the UTF-8 text as 32 lowercase hex characters, two per byte of
        /// the 16-byte hash.
        /// </summary>
        public static string MD5Hash(string text)
        {
            UTF8Encoding objUtf8Encoding = new UTF8Encoding();

            byte[] clearBytes = objUtf8Encoding.GetBytes(text);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] hashedBytes = md5.ComputeHash(clearBytes);
            byte[] hash = md5.Hash;
            StringBuilder ret = new StringBuilder(hashedBytes.Length);
            for (int i = 0; i < hashedBytes.Length; i++)
            {
                ret.Append(hashedBytes[i].ToString("x2"));
            }
            return ret.ToString();
        }

        /// <summary>
        /// Returns the CRC32 of the UTF-8 text as eight lowercase hex characters. The key is parsed
        /// as a decimal UInt32 before returning, so a key that is empty, non-numeric or above
        /// 4294967295 throws, even though the result depends only on ClearString.
        /// </summary>
        public string CRCCode(string ClearString, string key)
        {
            Crc32 crc32 = new Crc32();
            String hash = String.Empty;
            byte[] cBytes = System.Text.Encoding.UTF8.GetBytes(ClearString);
            UInt32 dec, decbuyer;

            // CRC32 yields four bytes, so this loop builds an eight-character hex string.
            foreach (byte b in crc32.ComputeHash(cBytes)) hash += b.ToString("x2");

            dec = UInt32.Parse(hash, System.Globalization.NumberStyles.HexNumber);
            decbuyer = UInt32.Parse(key);

            return hash;
        }

        /// <summary>
        /// Compares the CRC32 of ClearString with a key given in decimal. The eight hex characters
        /// are parsed as a UInt32 and compared numerically; for example, a hash of "12345678"
        /// matches the key "305419896" because 0x12345678 equals 305419896. A non-numeric or
        /// out-of-range key throws FormatException or OverflowException from UInt32.Parse rather
        /// than reporting a mismatch.
        /// </summary>
        public static string AirpayValidateCRCCode(string ClearString, string key)
        {
            Crc32 crc32 = new Crc32();
            String hash = String.Empty;
            byte[] cBytes = System.Text.Encoding.UTF8.GetBytes(ClearString);
            UInt32 dec, decbuyer;

            foreach (byte b in crc32.ComputeHash(cBytes)) hash += b.ToString("x2");

            dec = UInt32.Parse(hash, System.Globalization.NumberStyles.HexNumber);
            decbuyer = UInt32.Parse(key);

            // Callers must compare against these exact strings: the match text ends with a period
            // and the mismatch text does not.
            if (decbuyer == dec)
            {
                return "secure hash match.";
            }
            else
            {
                return "secure hash mismatch";
            }
          
        }

    }
}
