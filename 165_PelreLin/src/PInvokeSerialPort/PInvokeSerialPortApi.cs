using System;
using System.Collections.Concurrent;
using System.Threading;

// ReSharper disable all IdentifierTypo

namespace PInvokeSerialPort
{
    /// <summary>
    ///     An exception that indicates there was a problem opening or reading/writing to serial port.
    /// </summary>
    public class CommPortException : ApplicationException
    {
        public CommPortException(string desc) : base(desc)
        {
        }

        /// <summary>
        /// Uses a fixed message and keeps e as the InnerException.
        /// </summary>
        public CommPortException(Exception e) : base("Receive Thread Exception", e)
        {
        }
    }


    /// <summary>
    ///     Represents the status of the modem control lines of the serial port.
    /// </summary>
    public struct ModemStatus
    {
        /// <summary>
        /// A raw bitmask in which several lines can be on at once. default(ModemStatus) reports
        /// every line as off.
        /// </summary>
        private readonly uint _status;

        internal ModemStatus(uint val)
        {
            _status = val;
        }

        /// <summary>
        ///     The Clear to Send signal.
        /// </summary>
        public bool Cts => (_status & NativeMethods.MS_CTS_ON) != 0;

        /// <summary>
        ///     The Data Set Ready signal.
        /// </summary>
        public bool Dsr => (_status & NativeMethods.MS_DSR_ON) != 0;

        /// <summary>
        ///     the Receive Line Signal Detect (also known as Carrier detect).
        /// </summary>
        public bool Rlsd => (_status & NativeMethods.MS_RLSD_ON) != 0;

        /// <summary>
        ///     The Ring signal.
        /// </summary>
        public bool Ring => (_status & NativeMethods.MS_RING_ON) != 0;
    }
}
