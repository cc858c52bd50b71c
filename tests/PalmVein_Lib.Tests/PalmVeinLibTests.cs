using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PalmVein_Lib;
using PvsApiIfCtrl;
using Xunit;

// The sensor stand-in (stubs/PvFw) sees the palm in the file that PVFW_PALM names.
public class PalmVeinLibTests
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    static void See(int seed)
    {
        var bytes = new byte[4096];
        new Random(seed).NextBytes(bytes);
        string path = Path.Combine(Path.GetTempPath(), "palm" + seed + ".bin");
        File.WriteAllBytes(path, bytes);
        Environment.SetEnvironmentVariable("PVFW_PALM", path);
    }

    // Init() stops at the licence check; this takes the steps Initialize runs after it (module load,
    // attach, GUI callbacks) through 011's own declarations.
    static void Attach(PvsApiIf api)
    {
        Type init = typeof(PvsApiIf).Assembly.GetType("PvsApiIfCtrl.Process.PvsInitProc");
        object guid = init.BaseType.GetField("PVS_APIIF_BIOAPI_MODULE_GUID", Any).GetValue(Activator.CreateInstance(init, true));
        Func<string, object[], uint> call = (name, args) => (uint)init.GetMethod(name, Any).Invoke(null, args);
        Func<string, object> field = name => typeof(PvsApiIf).GetField(name, Any).GetValue(api);
        Assert.Equal(0u, call("BioAPI_ModuleLoad", new object[] { guid, 0u, IntPtr.Zero, IntPtr.Zero }));
        var attach = new object[] { guid, IntPtr.Zero, IntPtr.Zero, 0u, 0u, 0u, 0u, IntPtr.Zero, 0u, IntPtr.Zero, 0u };
        Assert.Equal(0u, call("BioAPI_ModuleAttach", attach));
        typeof(PvsApiIf).GetField("bioApiHandle", Any).SetValue(api, attach[10]);
        Assert.Equal(0u, call("BioAPI_SetGUICallbacks", new[] { attach[10], field("streamingCallbackFromBioAPI"),
            field("streamingContextPtr"), field("callbackFromBioAPI"), field("contextPtr") }));
    }

    static object[] Identify(MemoryStream template, ref Label msg)
    {
        object[] result = null;
        var identify = new PvsIdentify("1:N", 0, "", null, new ArrayList { template }, new ArrayList { "7" }, ref msg);
        identify.IsMatch += (ok, id) => result = new object[] { ok, id };
        Assert.True(SpinWait.SpinUntil(() => result != null, 20000));
        return result;
    }

    [Fact]
    public void PalmEnrolledWithSelfTest_IsIdentified_AnotherPalmIsNot()
    {
        var palm = new PalmClass();
        Assert.False(palm.Init());
        Attach(palm.Wrapper);

        See(11);
        var msg = new Label();
        MemoryStream template = null;
        var enroll = new PvsEnroll("7", "R", ref msg, new PictureBox());
        enroll.GetMemoryStream += data => template = new MemoryStream(data.ToArray());
        Assert.True(SpinWait.SpinUntil(() => template != null, 20000));

        Assert.Equal(new object[] { true, "7" }, Identify(template, ref msg));
        See(12);
        Assert.Equal(new object[] { false, null }, Identify(template, ref msg));
    }

    // ChangeIPAddress writes D:\IPAdd.INI, which Mono (MONO_IOMAP=all) finds in the folder D: under
    // the working directory.
    [Fact]
    public void ChangeIPAddress_ReplacesTheValueOnTheFilesLastLine()
    {
        Directory.CreateDirectory("D:");
        File.WriteAllText(@"D:\IPAdd.INI", "[Values]\r\nIPAdd=10.0.0.5");
        new PalmClass().ChangeIPAddress("192.168.1.20", "255.255.255.0", "192.168.1.1");
        Assert.Equal(new[] { "[Values]", "IPAdd=192.168.1.20" }, File.ReadAllLines(@"D:\IPAdd.INI"));
    }
}
