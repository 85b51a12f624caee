using System;

namespace PelreLin.DranoVel.Communication.CommProcessUtility
{
    public class UploadResult : IDisposable
    {
        public byte[] UploadByteCode { get; private set; } = new byte[0];

        public string PLCSubPassword { get; set; }

        public string UploadLastErrorMsg { get; set; }

        /// <summary>
        /// A new buffer of the given size; what the old one held is dropped.
        /// </summary>
        public void ResizeUploadByteCode(int size)
        {
            UploadByteCode = new byte[size];
        }

        public void Dispose()
        {
            UploadByteCode = null;
        }
    }
}
