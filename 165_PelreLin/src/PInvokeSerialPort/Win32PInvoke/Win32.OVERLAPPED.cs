/*
 * Mirrors the Win32 OVERLAPPED structure used for asynchronous I/O, so field order and types must
 * match the native layout.
 */
using System;

namespace PInvokeSerialPort.Win32PInvoke
{
    internal struct OVERLAPPED
    {
        internal UIntPtr Internal;
        internal UIntPtr InternalHigh;
        internal uint Offset;
        internal uint OffsetHigh;
        internal IntPtr hEvent;
    }
}
