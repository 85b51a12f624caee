namespace BriroNex
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Holds a native instruction-code-to-project converter and the resulting project lines; only
    /// the converter memory needs disposing.
    /// </summary>
    public class CodeToProjectWrapper : IDisposable
    {
        private unsafe IlCodeToProjectConverter* converter;
        public List<string> ProjectResult;

        private unsafe void ReleaseConverter()
        {
            IlCodeToProjectConverter* converter = this.converter;
            // With no converter, releasing does nothing.
            if (converter != null)
            {
                Module1.aij(converter);
                Module1.delete((void*) converter, 0x18);
            }
        }

        private void OnFinalize()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            // Native memory is freed only when called with true, from the public Dispose.
            if (A_0)
            {
                this.ReleaseConverter();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
