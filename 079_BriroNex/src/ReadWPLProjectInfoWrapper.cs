/*
 * Holds a public pointer to a native ReadWPLProjectInfo, but Dispose here frees nothing, so
 * whoever assigns the pointer keeps ownership of it.
 */
namespace BriroNex
{
    using System;
    using System.Runtime.InteropServices;

    public class ReadWPLProjectInfoWrapper : IDisposable
    {
        public unsafe ReadWPLProjectInfo* ReadWPLProjectInfo1;

        private void OnFinalize()
        {
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
