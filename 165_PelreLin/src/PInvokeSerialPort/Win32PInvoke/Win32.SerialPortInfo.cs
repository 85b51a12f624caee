/*
 * Mirrors the Win32 COMMTIMEOUTS structure: a read interval plus per-byte multipliers and
 * constants for reads and writes, all in milliseconds, in native field order.
 */
namespace PInvokeSerialPort.Win32PInvoke
{
    internal struct COMMTIMEOUTS
    {
        
        internal int ReadIntervalTimeout;          
        internal int ReadTotalTimeoutMultiplier;   
        internal int ReadTotalTimeoutConstant;     
        internal int WriteTotalTimeoutMultiplier;  
        internal int WriteTotalTimeoutConstant;    

    }
}
