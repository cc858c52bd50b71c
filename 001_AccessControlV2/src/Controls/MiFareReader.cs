/*
 * Reads a MiFare card's serial number through a native serial-port library and maps it to a member
 * or user id in the database. readcard first finds a USB serial port through WMI, opens it, and
 * asks the reader for the card's 4-byte UID. It converts the UID to a decimal card number and
 * passes it to getmemberid, which queries the table chosen by the record type. The unmanaged UID
 * buffer is allocated and freed inside readcard, and the reader is released with MifareFree after
 * each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Management;
using System.Windows;
using AccessControl_V2_Controller.Common;

namespace AccessControl_V2.Controls
{
    public class MiFareReader
    {
        #region FunctionDeclaration
        /// <summary>
        /// Native entry points in serialport.dll bound with the cdecl convention; pointer arguments
        /// are unmanaged buffers the caller allocates, as readcard does with Marshal.AllocHGlobal.
        /// </summary>
        [DllImport("serialport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int serialportInit(int num);

        [DllImport("serialport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MifareGetSerNum(IntPtr addr);

        [DllImport("serialport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MifareSetSerNum(IntPtr addr);

        [DllImport("serialport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MifareCheckCard(IntPtr addr);

        [DllImport("serialport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void MifareFree();

        [DllImport("serialport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MifareReadBlockData(byte addr, byte block, IntPtr readData, ushort len, IntPtr key, IntPtr uid, IntPtr status);

        [DllImport("serialport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MifareWriteBlockData(byte addr, byte block, IntPtr writeData, ushort len, IntPtr key, IntPtr uid, IntPtr status);
        #endregion

        #region Get Port Number from device manager.
        /// <summary>
        /// Returns only the digits of the first serial port whose PNPDeviceID contains "USB", for
        /// example "COM3" gives "3"; gives an empty string when none matches or WMI throws
        /// ManagementException.
        /// </summary>
        private String GetComInfo()
        {
            String strComInfo = "";  // Store Com information

            // Query key information from device manager
            try
            {
                ManagementObjectSearcher search = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_SerialPort");
                foreach (ManagementObject item in search.Get())
                {
                    // Check the USB port connected / not
                    if (item["PNPDeviceID"].ToString().Contains("USB"))
                    {
                        // Port number
                        strComInfo = item["DeviceID"].ToString();
                        // Keeping only digits turns a DeviceID like "COM12" into "12", which
                        // readcard passes to Convert.ToInt32.
                        strComInfo = new string(strComInfo.Where(c => char.IsDigit(c)).ToArray());

                        break;
                    }
                    else
                    {
                        Console.WriteLine("NotFound");
                    }
                }

            }
            catch (ManagementException e)
            { }

            return strComInfo;  // return port number. otherwise return " "
        }
        #endregion

        #region Read Card
        /// <summary>
        /// 
        /// </summary>
        /// <param name="recordtype">pass either 'member' or nonhmember' only based on the control from where the card reader is opened</param>
        /// <returns></returns>
        public string readcard(string recordtype)
        {
            // Any exception is caught below and its text is returned in place of an id, so callers
            // get a non-empty string on failure as well.
            try
            {
                Int64 lngContactNo = 0;
                Int32 i = 0;

                // With no USB serial port found, nothing is opened and the method returns an empty
                // string.
                if (!string.IsNullOrEmpty(this.GetComInfo()))
                {
                    bool foundcard = false;
                    byte[] myUid = new byte[4];

                    // Four bytes match the UID size that Marshal.Copy reads back below.
                    IntPtr intpUid = Marshal.AllocHGlobal((Int32)myUid.Length); // allocate move memory
                    // GetComInfo runs a second WMI query here to get the port number for the
                    // native init call.
                    int comStatus = serialportInit(Convert.ToInt32(GetComInfo()));

                    // A return value of 1 is the only one treated as a card being present;
                    // otherwise lngContactNo stays 0 and "0" is looked up.
                    if (MifareCheckCard(intpUid) == 1)
                    {
                        foundcard = true;
                    }
                    else
                    {
                        foundcard = false;
                    }

                    if (foundcard) // if card having value then only read
                    {
                        Marshal.Copy(intpUid, myUid, 0, (Int32)myUid.Length);
                        string hexUid = "";

                        // Walks the UID bytes from index 3 down to 0, each as two hex digits, so
                        // bytes 12 34 56 78 become "78563412".
                        for (i = 3; i >= 0; i += -1)
                        {
                            string temp = myUid[i].ToString("X");
                            if (temp.Length == 1)
                                temp = "0" + temp;
                            hexUid += temp;
                        }

                        Dictionary<string, int> dicHexDec = new Dictionary<string, int>
                          {
                             { "0",0},{ "1",1},{ "2",2},{ "3",3},{ "4",4},{ "5",5},{ "6",6},{ "7",7},{ "8",8},{ "9",9},
                             { "A",10},{ "B",11},{ "C",12},{ "D",13},{ "E",14},{ "F",15}
                          };

                        // Reversing puts the least significant hex digit at index 0, so position i
                        // is weighted by 16^i; "78563412" sums to 2018915346, the UID read as a
                        // little-endian 32-bit number.
                        string strHexValue = StrReverse(hexUid);
                        for (i = 0; i <= (strHexValue.Length - 1); i++)
                        {
                            lngContactNo += Convert.ToInt64(Convert.ToDouble(dicHexDec[Convert.ToString(strHexValue.ToCharArray()[i])]) * Math.Pow(16, i));
                        }
                    }//if (foundcard)

                    //DEallocate Memory and free up allocated memory
                    Marshal.FreeHGlobal(intpUid);
                    // The buffer is freed and the reader released only on the success path.
                    MifareFree();

                    return getmemberid(lngContactNo.ToString(), recordtype);
                }

                return "";

            }
            catch (Exception e1)
            {
                return e1.ToString();
            }
        }
        #endregion

        #region Get Record
        /// <summary>
        /// Looks up the id for a card number; if several rows match, the last one read wins, and no
        /// match or a null reader gives an empty string.
        /// </summary>
        public string getmemberid(string cardno, string recordtype)
        {
            System.Data.OleDb.OleDbParameter[] param = new System.Data.OleDb.OleDbParameter[1];
            param[0] = new System.Data.OleDb.OleDbParameter("CardNumber", cardno);
            System.Data.OleDb.OleDbDataReader dr;

            string memberid = "";
            string query = "";
            // Only "Member" or "member" selects the enrollment table; any other value, including
            // null, queries Ac_Users with UserID aliased as MemberId.
            if (recordtype == "Member" || recordtype == "member")
            {
                query = "Select MemberId from Ac_memberenrollment Where CardNumber = ?";
            }
            else
            {
                query = "Select UserID as MemberId from Ac_Users Where CardNumber = ?";
            }
            // The card number is bound as a positional OleDb parameter for the "?" placeholder.
            dr = Common.oleDbExecuteReader(query, param);
            if (dr != null)
            {
                if (dr.HasRows)
                {

                    while (dr.Read())
                    {
                        memberid = Convert.ToString(dr["MemberId"]);
                    }
                    dr.Close();

                }
            }
            return memberid;
        }
        #endregion

        #region Supporting Methods
        /// <summary>
        /// TO reverse the string
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        static string StrReverse(string expression)
        {
            // Null or empty input returns string.Empty.
            if (expression == null || expression.Length == 0)
                return string.Empty;

            String strReturn = String.Empty;

            for (int i = (expression.Length - 1); i >= 0; i--)
            {
                strReturn += expression[i].ToString();
            }

            return strReturn;
        }
        #endregion

        #region Device Status
        public enum DevStatus : int
        {
            COMM_OK = 0,
            PARAM_OK = 128,
            COMM_ERR = 255,
            SET_FAILED = 129,
            TIME_OUT = 130,
            NO_CARD = 131,
            RECEIVE_ERROR = 132,
            UNKNOWN_ERROR = 135,
            BAD_PARAM = 133,
            PASS_FAILED = 140,
            BAD_COMMAND = 143,
            ERROR_OUT_SECTOR = 240,
        }
        #endregion
    }
}
