// Stand-in for PInvokeSerialPort: the parts of the library (Win32Com, DCB, COMSTAT, ASCII, NativeMethods) that the
// source copy in part 165 uses and does not hold. Built inside part 165, beside its copy of the
// library's internal structs. The calls are the Windows kernel32 serial-port API.
using System;
using System.Runtime.InteropServices;

namespace PInvokeSerialPort.Win32PInvoke
{
    internal static class Win32Com
    {
        internal const uint GENERIC_READ = 0x80000000;
        internal const uint GENERIC_WRITE = 0x40000000;
        internal const uint OPEN_EXISTING = 3;
        internal const int INVALID_HANDLE_VALUE = -1;
        internal const int ERROR_ACCESS_DENIED = 5;

        internal const uint PURGE_TXABORT = 0x0001;
        internal const uint PURGE_RXABORT = 0x0002;
        internal const uint PURGE_TXCLEAR = 0x0004;
        internal const uint PURGE_RXCLEAR = 0x0008;

        internal const byte STOPBITS_ONESTOPBIT = 0;
        internal const byte STOPBITS_ONE5STOPBITS = 1;
        internal const byte STOPBITS_TWOSTOPBITS = 2;

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode,
            IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr hObject);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CancelIo(IntPtr hFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool SetupComm(IntPtr hFile, uint dwInQueue, uint dwOutQueue);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool SetCommState(IntPtr hFile, [In] ref DCB lpDCB);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool SetCommTimeouts(IntPtr hFile, [In] ref COMMTIMEOUTS lpCommTimeouts);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool PurgeComm(IntPtr hFile, uint dwFlags);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool ClearCommError(IntPtr hFile, out uint lpErrors, out COMSTAT cs);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool WriteFile(IntPtr fFile, byte[] lpBuffer, uint nNumberOfBytesToWrite,
            out uint lpNumberOfBytesWritten, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool ReadFile(IntPtr hFile, [Out] byte[] lpBuffer, uint nNumberOfBytesToRead,
            out uint nNumberOfBytesRead, IntPtr lpOverlapped);
    }

    /// <summary>
    /// The Win32 DCB layout; the flag bits sit in one 32-bit field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DCB
    {
        internal int DCBlength;
        internal int BaudRate;
        internal int PackedValues;
        internal short wReserved;
        internal short XonLim;
        internal short XoffLim;
        internal byte ByteSize;
        internal byte Parity;
        internal byte StopBits;
        internal byte XonChar;
        internal byte XoffChar;
        internal byte ErrorChar;
        internal byte EofChar;
        internal byte EvtChar;
        internal short wReserved1;

        /// <summary>
        /// Sets the length and the flag bits: binary mode, parity check, CTS and DSR output flow,
        /// DTR control, DSR sensitivity, continue-on-XOFF, XON/XOFF out and in, RTS control.
        /// </summary>
        internal void Init(bool parity, bool outCts, bool outDsr, int dtr, bool inDsr, bool txc, bool xOut, bool xIn, int rts)
        {
            DCBlength = Marshal.SizeOf(typeof(DCB));
            PackedValues = 0x0001;
            if (parity) PackedValues |= 0x0002;
            if (outCts) PackedValues |= 0x0004;
            if (outDsr) PackedValues |= 0x0008;
            PackedValues |= (dtr & 0x0003) << 4;
            if (inDsr) PackedValues |= 0x0040;
            if (txc) PackedValues |= 0x0080;
            if (xOut) PackedValues |= 0x0100;
            if (xIn) PackedValues |= 0x0200;
            PackedValues |= (rts & 0x0003) << 12;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct COMSTAT
    {
        internal uint Flags;
        internal uint cbInQue;
        internal uint cbOutQue;
    }
}

namespace PInvokeSerialPort
{
    /// <summary>
    /// The ASCII control characters that serve as XON and XOFF.
    /// </summary>
    public enum ASCII : byte
    {
        DC1 = 0x11,
        DC3 = 0x13
    }
}

namespace PInvokeSerialPort
{
    /// <summary>
    /// The modem-status bits of GetCommModemStatus.
    /// </summary>
    internal static class NativeMethods
    {
        internal const uint MS_CTS_ON = 0x0010;
        internal const uint MS_DSR_ON = 0x0020;
        internal const uint MS_RING_ON = 0x0040;
        internal const uint MS_RLSD_ON = 0x0080;
    }
}
