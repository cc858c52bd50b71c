// Stand-in for the ZKTeco fingerprint engine ActiveX control (AxZKFPEngXControl.AxZKFPEngX), with only
// the members 001 calls. A sensor is "attached" when the environment variable ZKFP_SCANNER names a file:
// BeginCapture reads it as the captured template and raises OnCapture. Templates are compared byte for
// byte; the cache databases keep the registered templates by id.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace AxZKFPEngXControl
{
    public class IZKFPEngXEvents_OnCaptureEvent
    {
        public bool actionResult;
        public object aTemplate;
        public IZKFPEngXEvents_OnCaptureEvent(bool actionResult, object aTemplate)
        {
            this.actionResult = actionResult;
            this.aTemplate = aTemplate;
        }
    }

    public delegate void IZKFPEngXEvents_OnCaptureEventHandler(object sender, IZKFPEngXEvents_OnCaptureEvent e);

    public class AxZKFPEngX : Control, ISupportInitialize
    {
        public event IZKFPEngXEvents_OnCaptureEventHandler OnCapture;
        public event EventHandler OnFingerLeaving;

        public AxHost.State OcxState { get; set; }
        public string FPEngineVersion { get; set; }
        public int Threshold { get; set; }
        public int OneToOneThreshold { get; set; }

        private bool initialized;
        private int nextCache;
        private readonly Dictionary<int, Dictionary<int, byte[]>> caches = new Dictionary<int, Dictionary<int, byte[]>>();

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>0 when the engine is ready; 2 when no sensor is attached.</summary>
        public int InitEngine()
        {
            string source = Environment.GetEnvironmentVariable("ZKFP_SCANNER");
            initialized = !string.IsNullOrEmpty(source) && File.Exists(source);
            return initialized ? 0 : 2;
        }

        public int CreateFPCacheDB()
        {
            caches[++nextCache] = new Dictionary<int, byte[]>();
            return nextCache;
        }

        public void FreeFPCacheDB(int fpcHandle) { caches.Remove(fpcHandle); }

        public int AddRegTemplateToFPCacheDB(int fpcHandle, int FPID, object ARegTemplate)
        {
            Dictionary<int, byte[]> cache;
            byte[] template = ARegTemplate as byte[];
            if (!caches.TryGetValue(fpcHandle, out cache) || template == null) return -1;
            cache[FPID] = template;
            return 1;
        }

        public void BeginCapture()
        {
            if (!initialized) return;
            byte[] template = File.ReadAllBytes(Environment.GetEnvironmentVariable("ZKFP_SCANNER"));
            Action raise = () =>
            {
                if (OnCapture != null) OnCapture(this, new IZKFPEngXEvents_OnCaptureEvent(template.Length > 0, template));
                if (OnFingerLeaving != null) OnFingerLeaving(this, EventArgs.Empty);
            };
            if (IsHandleCreated) BeginInvoke(raise); else raise();
        }

        /// <summary>
        /// doLearning is ignored and regChanged is always false in this stub. The ZKTeco engine can
        /// update the registered template when learning is on.
        /// </summary>
        public bool VerFinger(ref object regTemplate, object verTemplate, bool doLearning, ref bool regChanged)
        {
            regChanged = false;
            return Same(regTemplate as byte[], verTemplate as byte[]);
        }

        /// <summary>The id of the cached template equal to the probe, or -1.</summary>
        public int IdentificationInFPCacheDB(int fpcHandle, object pVerTemplate, ref int Score, ref int ProcessedFPNumber)
        {
            Dictionary<int, byte[]> cache;
            Score = 0;
            ProcessedFPNumber = 0;
            if (!caches.TryGetValue(fpcHandle, out cache)) return -1;
            foreach (KeyValuePair<int, byte[]> entry in cache)
            {
                ProcessedFPNumber++;
                if (Same(entry.Value, pVerTemplate as byte[]))
                {
                    Score = 1000;
                    return entry.Key;
                }
            }
            return -1;
        }

        private static bool Same(byte[] a, byte[] b)
        {
            if (a == null || b == null || a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++) if (a[i] != b[i]) return false;
            return true;
        }
    }
}
