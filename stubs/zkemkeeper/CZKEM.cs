// Stand-in for zkemkeeper.CZKEM, the ZKTeco/eSSL terminal SDK: the members ESSL calls, each sent to
// the terminal at Connect_Net's address (see ZkTerminal) as one JSON line. Error codes follow the SDK
// convention the callers test: 1 after a call that worked, 0 when there was nothing to give, -1
// when no terminal is connected.
using System;
using System.IO;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;

namespace zkemkeeper
{
    public class CZKEM
    {
        private TcpClient client;
        private StreamReader reader;
        private StreamWriter writer;
        private int lastError;
        private string pendingCard;
        private JArray users, logs;
        private int userPos, logPos;

        public bool Connect_Net(string IPAdd, int Portl)
        {
            try
            {
                client = new TcpClient();
                client.Connect(IPAdd, Portl);
                reader = new StreamReader(client.GetStream());
                writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
                lastError = 1;
                return true;
            }
            catch (SocketException)
            {
                client = null;
                lastError = -1;
                return false;
            }
        }

        public void Disconnect()
        {
            if (client != null) client.Close();
            client = null;
        }

        private JToken Call(string op, params object[] args)
        {
            if (client == null) { lastError = -1; return null; }
            writer.WriteLine(new JObject { ["op"] = op, ["args"] = JArray.FromObject(args) }.ToString(Newtonsoft.Json.Formatting.None));
            JToken result = JObject.Parse(reader.ReadLine())["result"];
            lastError = result == null || result.Type == JTokenType.Null || (result.Type == JTokenType.Boolean && !(bool)result) ? 0 : 1;
            return result;
        }

        private bool Ok(JToken result) { return lastError == 1; }

        public bool GetLastError(ref int dwErrorCode) { dwErrorCode = lastError; return true; }

        public bool GetSerialNumber(int dwMachineNumber, out string dwSerialNumber)
        {
            JToken r = Call("serial");
            dwSerialNumber = Ok(r) ? (string)r : "";
            return Ok(r);
        }

        public bool GetSysOption(int dwMachineNumber, string option, out string value)
        {
            JToken r = Call("option", option);
            value = Ok(r) ? (string)r : "";
            return Ok(r);
        }

        /// <summary>The card number is kept for the next SetUserInfo / SSR_SetUserInfo.</summary>
        public bool SetStrCardNumber(string ACardNumber) { pendingCard = ACardNumber; return true; }

        public bool SetUserInfo(int dwMachineNumber, int dwEnrollNumber, string Name, string Password, int Privilege, bool Enabled)
        {
            return SSR_SetUserInfo(dwMachineNumber, dwEnrollNumber.ToString(), Name, Password, Privilege, Enabled);
        }

        public bool SSR_SetUserInfo(int dwMachineNumber, string dwEnrollNumber, string Name, string Password, int Privilege, bool Enabled)
        {
            string card = pendingCard;
            pendingCard = null;
            return Ok(Call("setuser", dwEnrollNumber, Name, Password, Privilege, Enabled, card));
        }

        public bool SetUserTmpStr(int dwMachineNumber, int dwEnrollNumber, int dwFingerIndex, string TmpData)
        {
            return Ok(Call("settmp", dwEnrollNumber.ToString(), dwFingerIndex, TmpData));
        }

        public bool SetUserTmpExStr(int dwMachineNumber, string dwEnrollNumber, int dwFingerIndex, int Flag, string TmpData)
        {
            // Flag is dropped, so a template sent as a duress finger is stored as an ordinary one;
            // the SDK passes the flag on to the terminal.
            return Ok(Call("settmp", dwEnrollNumber, dwFingerIndex, TmpData));
        }

        public bool SetUserTZStr(int dwMachineNumber, int dwEnrollNumber, string TZs)
        {
            return Ok(Call("setusertz", dwEnrollNumber.ToString(), TZs));
        }

        /// <summary>dwBackupNumber 0-9 removes one template, 10 the password, 11 all templates, 12 the user.</summary>
        public bool DeleteEnrollData(int dwMachineNumber, int dwEnrollNumber, int dwEMachineNumber, int dwBackupNumber)
        {
            return Ok(Call("delete", dwEnrollNumber.ToString(), dwBackupNumber));
        }

        public bool SetTZInfo(int dwMachineNumber, int TZIndex, string TZ) { return Ok(Call("settz", TZIndex, TZ)); }

        public bool GetTZInfo(int dwMachineNumber, int TZIndex, ref string TZ)
        {
            JToken r = Call("gettz", TZIndex);
            if (Ok(r)) TZ = (string)r;
            return Ok(r);
        }

        public bool ReadAllUserID(int dwMachineNumber)
        {
            users = Call("users") as JArray;
            userPos = 0;
            return users != null;
        }

        public bool GetAllUserInfo(int dwMachineNumber, ref int dwEnrollNumber, ref string Name, ref string Password, ref int Privilege, ref bool Enabled)
        {
            if (users == null || userPos >= users.Count) { lastError = 0; return false; }
            JArray u = (JArray)users[userPos++];
            dwEnrollNumber = Convert.ToInt32((string)u[0]);
            Name = (string)u[1]; Password = (string)u[2]; Privilege = (int)u[3]; Enabled = (bool)u[4];
            return true;
        }

        public bool ReadGeneralLogData(int dwMachineNumber)
        {
            logs = Call("logs") as JArray;
            logPos = 0;
            if (logs != null && logs.Count == 0) lastError = 0;
            return lastError == 1;
        }

        public bool GetGeneralLogData(int dwMachineNumber, ref int dwTMachineNumber, ref int dwEnrollNumber, ref int dwEMachineNumber, ref int dwVerifyMode, ref int dwInOutMode, ref int dwYear, ref int dwMonth, ref int dwDay, ref int dwHour, ref int dwMinute)
        {
            if (logs == null || logPos >= logs.Count) { lastError = 0; return false; }
            JArray l = (JArray)logs[logPos++];
            // Both machine numbers echo dwMachineNumber instead of coming from the log record.
            dwTMachineNumber = dwMachineNumber;
            dwEnrollNumber = Convert.ToInt32((string)l[0]);
            dwEMachineNumber = dwMachineNumber;
            dwVerifyMode = (int)l[1]; dwInOutMode = (int)l[2];
            dwYear = (int)l[3]; dwMonth = (int)l[4]; dwDay = (int)l[5]; dwHour = (int)l[6]; dwMinute = (int)l[7];
            return true;
        }

        public bool SSR_GetGeneralLogData(int dwMachineNumber, out string dwEnrollNumber, out int dwVerifyMode, out int dwInOutMode, out int dwYear, out int dwMonth, out int dwDay, out int dwHour, out int dwMinute, out int dwSecond, ref int dwWorkCode)
        {
            dwEnrollNumber = ""; dwVerifyMode = dwInOutMode = dwYear = dwMonth = dwDay = dwHour = dwMinute = dwSecond = 0;
            if (logs == null || logPos >= logs.Count) { lastError = 0; return false; }
            JArray l = (JArray)logs[logPos++];
            dwEnrollNumber = (string)l[0];
            dwVerifyMode = (int)l[1]; dwInOutMode = (int)l[2];
            dwYear = (int)l[3]; dwMonth = (int)l[4]; dwDay = (int)l[5]; dwHour = (int)l[6]; dwMinute = (int)l[7]; dwSecond = (int)l[8];
            dwWorkCode = (int)l[9];
            return true;
        }

        public bool ClearGLog(int dwMachineNumber) { return Ok(Call("clearlogs")); }

        public bool SetDeviceTime2(int dwMachineNumber, int dwYear, int dwMonth, int dwDay, int dwHour, int dwMinute, int dwSecond)
        {
            return Ok(Call("settime", new DateTime(dwYear, dwMonth, dwDay, dwHour, dwMinute, dwSecond)));
        }

        /// <summary>
        /// Writes take effect on this terminal at once, so this only round-trips; on a real
        /// terminal RefreshData is what makes written user data take effect.
        /// </summary>
        public bool RefreshData(int dwMachineNumber) { return Ok(Call("refresh")); }
    }
}
