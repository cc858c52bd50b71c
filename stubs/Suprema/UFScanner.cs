// Stand-in for Suprema's BioMini SDK (Suprema.UFScanner.dll / UFMatcher), with only the members 001
// calls. A scanner is "attached" when the environment variable BIOMINI_SCANNER names an image file: a
// capture reads that file, a template is extracted from its bytes (SHA-256 blocks, TemplateSize bytes),
// and the matcher reports a match when two templates are byte-for-byte equal over the compared size.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;

namespace Suprema
{
    public enum UFS_STATUS
    {
        UFS_OK = 0,
        UFS_ERROR = -1,
        UFS_ERR_NO_LICENSE = -101,
        UFS_ERR_NOT_INITIALIZED = -201,
        UFS_ERR_CAPTURE_FAILED = -213,
        UFS_ERR_CAPTURE_ABORTED = -214,
        UFS_ERR_FINGER_NOT_FOUND = -401,
    }

    public enum UFM_STATUS
    {
        UFM_OK = 0,
        UFM_ERROR = -1,
        UFM_ERR_INVALID_PARAMETERS = -3,
        UFM_ERR_NOT_INITIALIZED = -201,
    }

    public class UFScannerManagerScannerEventArgs : EventArgs
    {
        public string ScannerID;
        public bool SensorOn;
    }

    public delegate void UFS_SCANNER_PROC(object sender, UFScannerManagerScannerEventArgs e);

    public class UFScanner
    {
        public string ID;
        public int TemplateSize = 384;
        private byte[] image;
        private volatile bool aborted;

        public void ClearCaptureImageBuffer() { image = null; }

        public UFS_STATUS CaptureSingleImage()
        {
            aborted = false;
            if (string.IsNullOrEmpty(ID) || !File.Exists(ID)) return UFS_STATUS.UFS_ERR_CAPTURE_FAILED;
            // An abort only counts if it lands between the reset above and this check, because the
            // file is read at once; on the real scanner AbortCapturing stops a capture in
            // progress.
            if (aborted) return UFS_STATUS.UFS_ERR_CAPTURE_ABORTED;
            image = File.ReadAllBytes(ID);
            return image.Length == 0 ? UFS_STATUS.UFS_ERR_FINGER_NOT_FOUND : UFS_STATUS.UFS_OK;
        }

        public UFS_STATUS ExtractEx(int nBufferSize, byte[] pTemplate, out int nTemplateSize, out int nEnrollQuality)
        {
            nTemplateSize = 0;
            nEnrollQuality = 0;
            if (image == null) return UFS_STATUS.UFS_ERR_FINGER_NOT_FOUND;
            int size = Math.Min(Math.Min(nBufferSize, TemplateSize), pTemplate.Length);
            using (SHA256 sha = SHA256.Create())
            {
                byte[] block = sha.ComputeHash(image);
                for (int i = 0; i < size; i += block.Length)
                {
                    Array.Copy(block, 0, pTemplate, i, Math.Min(block.Length, size - i));
                    block = sha.ComputeHash(block);
                }
            }
            nTemplateSize = size;
            // Quality follows file size, not print clarity: a 2048-byte image gives 51, and
            // anything from 4095 bytes up gives 100.
            nEnrollQuality = Math.Min(100, image.Length * 100 / 4096 + 1);
            return UFS_STATUS.UFS_OK;
        }

        public UFS_STATUS AbortCapturing()
        {
            aborted = true;
            return UFS_STATUS.UFS_OK;
        }
    }

    public class UFScannerManager
    {
        public event UFS_SCANNER_PROC ScannerEvent;
        public readonly List<UFScanner> Scanners = new List<UFScanner>();
        private readonly ISynchronizeInvoke synchronizer;

        public UFScannerManager(ISynchronizeInvoke synchronizer) { this.synchronizer = synchronizer; }

        public UFS_STATUS Init()
        {
            Scanners.Clear();
            string source = Environment.GetEnvironmentVariable("BIOMINI_SCANNER");
            if (!string.IsNullOrEmpty(source) && File.Exists(source))
            {
                Scanners.Add(new UFScanner { ID = source });
                if (ScannerEvent != null) ScannerEvent(this, new UFScannerManagerScannerEventArgs { ScannerID = source, SensorOn = true });
            }
            return UFS_STATUS.UFS_OK;
        }

        public UFS_STATUS Uninit()
        {
            Scanners.Clear();
            return UFS_STATUS.UFS_OK;
        }
    }

    public class UFMatcher
    {
        private byte[] probe;

        public UFM_STATUS IdentifyInit(byte[] pTemplate, int nTemplateSize)
        {
            if (pTemplate == null || nTemplateSize <= 0 || nTemplateSize > pTemplate.Length) return UFM_STATUS.UFM_ERR_INVALID_PARAMETERS;
            probe = new byte[nTemplateSize];
            Array.Copy(pTemplate, probe, nTemplateSize);
            return UFM_STATUS.UFM_OK;
        }

        public UFM_STATUS IdentifyNext(byte[] pTemplate2, int nTemplate2Size, out bool bVerifySucceed)
        {
            bVerifySucceed = false;
            if (probe == null) return UFM_STATUS.UFM_ERR_NOT_INITIALIZED;
            if (pTemplate2 == null || nTemplate2Size > pTemplate2.Length) return UFM_STATUS.UFM_ERR_INVALID_PARAMETERS;
            int size = Math.Min(probe.Length, nTemplate2Size);
            bVerifySucceed = size > 0;
            for (int i = 0; i < size && bVerifySucceed; i++) bVerifySucceed = probe[i] == pTemplate2[i];
            return UFM_STATUS.UFM_OK;
        }
    }
}
