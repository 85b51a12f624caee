/*
 * Wraps SerialPort so that setting changes, opens, closes, writes and reads are recorded as
 * LogStruct entries in a capped queue, which GetLogData drains. The settings properties hide the
 * base ones with new, so logging happens only when the object is used through this type.
 * ISerialPort members forward straight to the base port. SendAndRecv writes a request, optionally
 * waits, then polls BytesToRead until the wanted count arrives or ReadTimeout elapses, and then
 * reads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using PacketOperation;
using PInvokeSerialPort;
namespace PelreLin.CYVORA.Communication
{
    //Extension also for logging
    public class SafeSerialPortExtension : SerialPort, ISerialPort
    {
        /// <summary>
        /// GetLogData replaces this queue wholesale, and LogLimitCount reads and writes its
        /// MaxCount.
        /// </summary>
        private ConcurrentQueue_MaxCount<LogStruct> LogStructList;
        /// <summary>
        /// Affects only Send: when false, writes skip timing and logging. Setting changes, opens,
        /// closes and reads are still logged.
        /// </summary>
        public bool EnableLog;
        /// <summary>
        /// Declared with new, so assigning BaudRate through a SerialPort-typed reference reaches
        /// the base property without logging; the same holds for the other hidden settings.
        /// </summary>
        public new int BaudRate
        {
            get { return base.BaudRate; }
            set
            {
                base.BaudRate = value;
                LogData(LogType.Info, "", "Set Baudrate:" + base.BaudRate);
            }
        }

        public new int DataBits
        {
            get
            {
                return base.DataBits;
            }
            set
            {
                base.DataBits = value;
                LogData(LogType.Info, "", "Set DataBits:" + base.DataBits);
            }
        }

        public new Parity Parity
        {
            get
            {
                return base.Parity;
            }
            set
            {
                base.Parity = value;
                LogData(LogType.Info, "", "Set Parity:" + base.Parity);
            }
        }
        public new StopBits StopBits
        {
            get
            {
                return base.StopBits;
            }
            set
            {
                base.StopBits = value;
                LogData(LogType.Info, "", "Set StopBits:" + base.StopBits);
            }
        }
        public new int ReadTimeout
        {
            get
            {
                return base.ReadTimeout;
            }
            set
            {
                base.ReadTimeout = value;
                LogData(LogType.Info, "", "Set ReadTimeout:" + base.ReadTimeout);
            }
        }
        /// <summary>
        /// Reports 0 instead of throwing when the port is closed or the base call raises
        /// InvalidOperationException. Recv's polling loop and SendAndRecv's readSize = 0 case
        /// therefore see an empty buffer rather than an exception.
        /// </summary>
        public new int BytesToRead
        {
            get
            {
                try
                {

                    if (base.IsOpen)
                        return base.BytesToRead;
                    else
                        return 0;
                }
                catch (InvalidOperationException ex)
                {
                    LogData(LogType.Info, "", ex.ToString());
                    return 0;
                }
            }
        }
        public int LogLimitCount
        {
            get { return LogStructList.MaxCount; }
            set { LogStructList.MaxCount = value; }
        }

        /// <summary>
        /// Defaults are 9600 baud, no parity, 8 data bits and one stop bit. The parameterless form
        /// uses the port name "None".
        /// </summary>
        public SafeSerialPortExtension() : this("None", 9600, Parity.None, 8, StopBits.One) { }
        public SafeSerialPortExtension(string portName) : this(portName, 9600, Parity.None, 8, StopBits.One) { }
        public SafeSerialPortExtension(string portName, int baudRate) : this(portName, baudRate, Parity.None, 8, StopBits.One) { }
        public SafeSerialPortExtension(string portName, int baudRate, Parity parity) : this(portName, baudRate, parity, 8, StopBits.One) { }
        public SafeSerialPortExtension(string portName, int baudRate, Parity parity, int dataBits) : this(portName, baudRate, parity, dataBits, StopBits.One) { }
        public SafeSerialPortExtension(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            // Must run first: it creates LogStructList, and every logging setter below enqueues
            // into it, including the ReadTimeout assignment inside InitSetting.
            InitSetting();
            this.PortName = portName;
            this.BaudRate = baudRate;
            this.Parity = parity;
            this.DataBits = dataBits;
            this.StopBits = stopBits;

        }

        public void InitSetting()
        {
            LogStructList = new ConcurrentQueue_MaxCount<LogStruct>();
            ReadTimeout = 1000;
            WriteTimeout = 1000;
            EnableLog = true;
        }
        new public void Open()
        {
            LogData(LogType.Info, "", PortName + " Open");
            base.Open();
        }
        new public void Close()
        {
            LogData(LogType.Info, "", "COM Closed");
            base.Close();
        }
        /// <summary>
        /// A readSize of -1 sends only and returns Pass with readBuf null. A readSize of 0 reads
        /// whatever BytesToRead reports after delayAfterSend milliseconds. A positive value waits
        /// for that many bytes. A closed port returns Exception without sending.
        /// </summary>
        public Status SendAndRecv(byte[] sendData, int readSize, out byte[] readBuf, int delayAfterSend = 0, int readPollingDelay = 0)
        {
            readBuf = null;
            if (base.IsOpen)
            {
                Send(sendData);
                if (readSize == -1)
                    return Status.Pass;
                Utils.Sleep(delayAfterSend);
                if (readSize == 0)
                    readSize = BytesToRead;
                readBuf = new byte[Math.Max(readSize, 0)];
                return Recv(ref readBuf, readSize, readPollingDelay);
            }
            else
            {
                return Status.Exception;
            }
        }
        /// <summary>
        /// Does nothing on a closed port. With logging on, the base Write runs inside LogData, so
        /// the entry records the write's start and end times.
        /// </summary>
        new public void Send(byte[] data)
        {
            if (base.IsOpen)
            {
                if (!EnableLog)
                {
                    base.Write(data, 0, data.Length);
                }
                else
                {
                    LogData(LogType.Send, base.Write, data, 0, data.Length, "");
                }
            }
        }
        public Status Recv(ref byte[] readBuf, int readSize, int pollingDelay = 0)
        {
            try
            {
                var sw = System.Diagnostics.Stopwatch.StartNew();

                // The do-while sleeps at least once, even when the bytes are already there. A
                // pollingDelay of 0 means Thread.Sleep(0).
                do
                {
                    Thread.Sleep(pollingDelay);
                } while (BytesToRead < readSize && sw.ElapsedMilliseconds < ReadTimeout);
                // Example: readSize 8, ReadTimeout 1000 and only 5 bytes arriving. The loop exits
                // after about 1000 ms, readSize drops to 5, those 5 bytes are read into readBuf,
                // and Timeout is returned.
                bool result2 = sw.ElapsedMilliseconds < ReadTimeout;
                if (!result2)
                {
                    if (BytesToRead <= readSize)
                    {
                        readSize = BytesToRead;
                    }
                    LogData(LogType.Recv, Read, readBuf, 0, readSize, Status.Timeout.ToString(), "ReadTimeout");
                    return Status.Timeout;
                }
                LogData(LogType.Recv, Read, readBuf, 0, readSize, Status.Pass.ToString(), "ReadPASS");
                return Status.Pass;
            }
            catch (Exception e)
            {
                // Any exception from polling or from SerialPort.Read, including a read timeout, is
                // logged here and turned into Status.Exception.
                LogData(LogType.Recv, Status.Exception.ToString(), e.ToString());
                return Status.Exception;
            }
        } 
        /// <summary>
        /// Allocates the buffer itself and returns it with the status; after a timeout only the
        /// leading bytes may be filled.
        /// </summary>
        public (Status status, byte[] readBuf) Recv(int readSize, int pollingDelay = 0)
        {
            byte[] readBuf = new byte[readSize];
            var result = Recv(ref readBuf, readSize, pollingDelay);
            return (result, readBuf);
        }
        /// <summary>
        /// Returns a snapshot of the entries and starts a fresh queue, so each entry is handed out
        /// by a single call.
        /// </summary>
        public List<LogStruct> GetLogData()
        {
            List<LogStruct> result = LogStructList.ToList();
            LogStructList = new ConcurrentQueue_MaxCount<LogStruct>();
            return result;
        }
        /// <summary>
        /// Runs the given write, stamping DateTime.Now before and after it. Data refers to the same
        /// buffer array that was passed in.
        /// </summary>
        void LogData(LogType logType, Action<byte[], int, int> action, byte[] buf, int par2, int par3, string status = "", string info = "")
        {
            DateTime start = DateTime.Now;
            action(buf, par2, par3);
            DateTime end = DateTime.Now;
            LogStructList.Enqueue(new LogStruct()
            {
                Start = start,
                End = end,
                LogType = logType,
                Status = status,
                Data = buf,
                Info = info
            });
        }
        /// <summary>
        /// Read counterpart of the write variant. The count returned by func is not stored, and
        /// Data is the whole buffer that was passed in.
        /// </summary>
        void LogData(LogType logType, Func<byte[], int, int, int> func, byte[] buf, int par2, int par3, string status = "", string info = "")
        {
            DateTime start = DateTime.Now;
            int readSize = func(buf, par2, par3);
            DateTime end = DateTime.Now;
            LogStructList.Enqueue(new LogStruct()
            {
                Start = start,
                End = end,
                LogType = logType,
                Status = status,
                Data = buf,
                Info = info
            });
        }
        /// <summary>
        /// For events that carry no bytes: Start and End share one timestamp and Data stays unset.
        /// </summary>
        void LogData(LogType logType, string status = "", string info = "")
        {
            DateTime start = DateTime.Now;
            LogStructList.Enqueue(new LogStruct()
            {
                Start = start,
                End = start,
                LogType = logType,
                Status = status,
                Info = info
            });
        }
        /// <summary>
        /// These explicit ISerialPort members go straight to SerialPort and are not logged.
        /// </summary>
        int ISerialPort.BytesToWrite => base.BytesToWrite;

        bool ISerialPort.IsOpen => base.IsOpen;
        string ISerialPort.PortName { get => base.PortName; set => base.PortName = value; }
        int ISerialPort.ReadBufferSize { get => base.ReadBufferSize; set => base.ReadBufferSize = value; }
        int ISerialPort.WriteBufferSize { get => base.WriteBufferSize; set => base.WriteBufferSize = value; }
        int ISerialPort.WriteTimeout { get => base.WriteTimeout; set => base.WriteTimeout = value; }

        void ISerialPort.DiscardInBuffer() => base.DiscardInBuffer();
        void ISerialPort.DiscardOutBuffer() => base.DiscardOutBuffer();
    }

}
