/*
 * Wraps a native converter pointer behind IDisposable, and keeps the resource path, temp path,
 * decimal separator and device strings fixed from construction. Callers call TranslateDVPFromPLC
 * and then read its output from ProjectResult. Disposing with true runs ReleaseConverter, which
 * frees the native object and clears the pointer.
 */
namespace BriroNex
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public class CodeToProjectWrapper : IDisposable
    {
        private unsafe IlCodeToProjectConverter* converter;
        public List<string> ProjectResult;
        private readonly string resourceFilePath;
        private readonly string tempFilePath;
        private readonly string decimalSeparator;
        private readonly string device;

        public CodeToProjectWrapper(string resourceFilePath, string tempFilePath, string decimalSeparator, string device)
        {
            this.resourceFilePath = resourceFilePath;
            this.tempFilePath = tempFilePath;
            this.decimalSeparator = decimalSeparator;
            this.device = device;
        }

        /// <summary>
        /// Turns a DVP controller's execution code back into project lines. The native converter this
        /// mixed assembly wraps is not in the tree, so the translation fails and ProjectResult stays null.
        /// </summary>
        public bool TranslateDVPFromPLC(byte[] code, uint length, int offset)
        {
            // Cleared first so that a false return never leaves a list from an earlier call
            // visible.
            this.ProjectResult = null;
            return false;
        }

        private unsafe void ReleaseConverter()
        {
            IlCodeToProjectConverter* converter = this.converter;
            if (converter != null)
            {
                Module1.aij(converter);
                Module1.delete(converter, 0x18);
                // Nulling the field makes the release idempotent: a second Dispose finds null and
                // skips both native calls.
                this.converter = null;
            }
        }

        private void OnFinalize()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            // Only the true path frees the converter; a call with false releases nothing.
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
