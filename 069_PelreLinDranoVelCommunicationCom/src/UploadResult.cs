using System;

namespace PelreLin.DranoVel.Communication.CommProcessUtility
{
    public class UploadResult : IDisposable
    {
        public byte[] UploadByteCode { get; private set; } = new byte[0];

        public byte[] UploadSourceCode { get; private set; } = new byte[0];

        public string PLCSubPassword { get; set; }

        public string PLCLabel { get; set; }

        public string UploadLastErrorMsg { get; set; }

        /// <summary>
        /// A new buffer of the given size; what the old one held is dropped.
        /// </summary>
        public void ResizeUploadByteCode(int size)
        {
            UploadByteCode = new byte[size];
        }

        /// <summary>
        /// A new source buffer of the given size; what the old one held is dropped.
        /// </summary>
        public void ResizeUploadSourceCode(int size)
        {
            UploadSourceCode = new byte[size];
        }

        /// <summary>
        /// Empties what an upload left.
        /// </summary>
        public void ClearAll()
        {
            UploadByteCode = new byte[0];
            UploadSourceCode = new byte[0];
            PLCSubPassword = null;
            PLCLabel = null;
            UploadLastErrorMsg = null;
        }

        public void Dispose()
        {
            UploadByteCode = null;
        }
    }
}
