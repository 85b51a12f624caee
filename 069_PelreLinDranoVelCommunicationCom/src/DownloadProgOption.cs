using System;

namespace PelreLin.DranoVel.Communication.CommProcessUtility
{
    public class DownloadProgOption : IDisposable
    {
        public byte[] PrjByteCode { get; set; }

        public int PrjByteCodeSize => PrjByteCode?.Length ?? 0;

        public string PrjPLCID { get; set; } = string.Empty;

        public string PrjPLCPWD { get; set; } = string.Empty;

        public string SubRoutinePWD { get; set; }

        /// <summary>
        /// Puts a running controller in STOP before the download.
        /// </summary>
        public bool SwitchToStop { get; set; }

        public void Dispose()
        {
            PrjByteCode = null;
        }
    }
}
