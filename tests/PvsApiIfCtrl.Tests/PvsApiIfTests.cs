using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using PvsApiIfCtrl;
using Xunit;

// The sensor stand-in (stubs/PvFw) sees the palm in the file that PVFW_PALM names.
public class PvsApiIfTests
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    static string Palm(int seed)
    {
        var bytes = new byte[4096];
        new Random(seed).NextBytes(bytes);
        string path = Path.Combine(Path.GetTempPath(), "palm" + seed + ".bin");
        File.WriteAllBytes(path, bytes);
        return path;
    }

    static void See(string palm) => Environment.SetEnvironmentVariable("PVFW_PALM", palm);

    // Initialize stops at the licence check; this takes the steps it runs after it (module load,
    // attach, GUI callbacks) through 011's own declarations, as Initialize would.
    static PvsApiIf Attached(DelegateGui gui)
    {
        var api = new PvsApiIf();
        Assert.Equal(PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR, api.Initialize("YOUR_PVS_LICENSE_KEY", gui));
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
        return api;
    }

    [Fact]
    public void Initialize_StopsAtTheRefusedLicence()
    {
        var api = new PvsApiIf();
        Assert.Equal(PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR, api.Initialize("YOUR_PVS_LICENSE_KEY", null));
        PvsErrorInfo error = api.GetErrorInfo();
        Assert.Equal(PvsApiIfBioAPICode.PvAPI_ApAuthenticate, error.BioApiCode);
        Assert.Equal(PvsApiIfTypes.PVS_APIIF_ERROR_DETAIL_AUTHENTICATE, error.ErrorDetail);
    }

    [Fact]
    public void EnrolledPalm_IsIdentifiedAtItsIndex_AnotherPalmIsNot()
    {
        PvsApiIf api = Attached(null);
        var a = new MemoryStream();
        var b = new MemoryStream();
        See(Palm(1));
        Assert.Equal(0, api.Enroll(ref a));
        See(Palm(2));
        Assert.Equal(0, api.Enroll(ref b));
        int score = 0;
        Assert.Equal(PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_NG, api.Verify(0, ref a, ref score));

        var enrolled = new ArrayList { b, a };
        var index = new ArrayList();
        var scores = new ArrayList();
        See(Palm(1));
        Assert.Equal(0, api.Identify(0, ref enrolled, 1u, ref index, ref scores));
        Assert.Equal(new object[] { 1 }, index.ToArray());

        index.Clear();
        See(Palm(3));
        Assert.Equal(0, api.Identify(0, ref enrolled, 1u, ref index, ref scores));
        Assert.Empty(index);
    }

    [Fact]
    public void Cancel_EndsAnEnrolmentWaitingForAPalm()
    {
        var waiting = new ManualResetEventSlim();
        PvsApiIf api = Attached((state, message, image) =>
        {
            if (message == PvsApiIfGuiMessage.MessageHoldUpHand) waiting.Set();
            return 0;
        });
        See(null);
        int result = 0;
        var enroll = new Thread(() => { var data = new MemoryStream(); result = api.Enroll(ref data); });
        enroll.Start();
        Assert.True(waiting.Wait(10000));
        api.Cancel();
        Assert.True(enroll.Join(10000));
        Assert.Equal(PvsApiIfTypes.PVS_APIIF_CANCEL, result);
    }
}
