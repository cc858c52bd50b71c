using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using PalmVein_Lib;
using PvsApiIfCtrl;

// Example of the palm-vein library: initialise the sensor, enrol the palm it sees, identify it.
// The sensor is the stand-in stubs/PvFw: it sees the palm in the file that PVFW_PALM names.
static class Program
{
    static int Main()
    {
        var form = new Form { Text = "Palm vein example" };
        var msg = new Label { Dock = DockStyle.Top };
        var pic = new PictureBox { Dock = DockStyle.Fill };
        form.Controls.Add(pic);
        // pic is added first so the Fill box takes only the space the Top label leaves; docking is
        // laid out in reverse order of adding.
        form.Controls.Add(msg);
        form.Show();

        var palm = new PalmClass();
        palm.ShowGuidance += text => Console.WriteLine("Guidance: " + text);
        bool ready = palm.Init();
        Console.WriteLine("Init: " + ready);
        if (!ready)
        {
            PvsErrorInfo error = palm.Wrapper.GetErrorInfo();
            Console.WriteLine("Sensor error: " + error.BioApiCode + ", level " + error.ErrorLevel + ", detail 0x" + error.ErrorDetail.ToString("X8"));
            return 1;
        }

        MemoryStream template = null;
        var enroll = new PvsEnroll("1", "R", ref msg, pic);
        enroll.GetMemoryStream += data => template = new MemoryStream(data.ToArray());
        if (!WaitFor(() => template != null, 60000))
        {
            Console.WriteLine("Enrol: " + msg.Text);
            return 2;
        }
        Console.WriteLine("Enrolled: " + template.Length + " bytes");

        bool? match = null;
        string who = null;
        var identify = new PvsIdentify("1:N", PvsApiIfTypes.PVS_APIIF_MATCHING_LEVEL_NORMAL, "", null, new ArrayList { template }, new ArrayList { "1" }, ref msg);
        identify.IsMatch += (ok, id) => { who = id; match = ok; };
        // On timeout match stays null, so the result prints "no match" and the exit code is 3.
        WaitFor(() => match.HasValue, 60000);
        Console.WriteLine("Identify: " + (match == true ? "match, id " + who : "no match"));
        palm.Uninit();
        return match == true ? 0 : 3;
    }

    /// <summary>
    /// Polls every 50 ms, pumping messages so events raised through the form can run. The final
    /// check counts a result that arrives right at the deadline.
    /// </summary>
    static bool WaitFor(Func<bool> done, int milliseconds)
    {
        DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(50);
        }
        return done();
    }
}
