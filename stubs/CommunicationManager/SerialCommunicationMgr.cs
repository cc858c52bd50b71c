// Stand-in for the Palmetrix relay/turnstile serial library (CommunicationManager.SerialCommunicationMgr),
// with only the members 001 calls. It talks to the relay over System.IO.Ports.SerialPort with the
// settings given as text; commands are one line each ("$N" asks for a PIN, "$O" opens the relay for a
// person, "$D" shows a refusal); whatever the device answers is appended to DisplayName.
using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace CommunicationManager
{
    public class SerialCommunicationMgr
    {
        public string BaudRate = "9600";
        public string Parity = "None";
        public string StopBits = "One";
        public string DataBits = "8";
        public string PortName = "COM1";
        public RichTextBox DisplayName;

        private SerialPort comPort = new SerialPort();

        public SerialCommunicationMgr()
        {
            comPort.DataReceived += new SerialDataReceivedEventHandler(comPort_DataReceived);
        }

        public bool OpenPort()
        {
            try
            {
                if (comPort.IsOpen) comPort.Close();
                comPort.BaudRate = int.Parse(BaudRate);
                comPort.DataBits = int.Parse(DataBits);
                comPort.StopBits = (StopBits)Enum.Parse(typeof(StopBits), StopBits);
                comPort.Parity = (Parity)Enum.Parse(typeof(Parity), Parity);
                comPort.PortName = PortName;
                comPort.Open();
                return true;
            }
            catch (Exception ex)
            {
                Display(ex.Message + "\n");
                return false;
            }
        }

        public bool ClosePort()
        {
            if (comPort.IsOpen) comPort.Close();
            return true;
        }

        public void WriteData(string msg)
        {
            if (!comPort.IsOpen && !OpenPort()) return;
            comPort.Write(msg + "\r");
        }

        public void relayOn(string Id, string FirstName, string MiddleName, string LastName)
        {
            WriteData("$O" + Id + "|" + (FirstName + " " + MiddleName + " " + LastName).Replace("  ", " ").Trim());
        }

        public void accessDeniedMsg(string line1, string line2)
        {
            WriteData("$D" + line1 + "|" + line2);
        }

        private void comPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            Display(comPort.ReadExisting());
        }

        private void Display(string text)
        {
            if (DisplayName == null) return;
            if (DisplayName.InvokeRequired) DisplayName.BeginInvoke(new Action(() => DisplayName.AppendText(text)));
            else DisplayName.AppendText(text);
        }
    }
}
