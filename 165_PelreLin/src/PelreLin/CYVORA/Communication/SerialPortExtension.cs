/*
 * Wraps SerialPort so that setting changes, opening, closing, writes and reads add timestamped
 * LogStruct entries to a bounded concurrent queue. SendAndRecv writes through Send, optionally
 * waits, then calls Recv, which polls BytesToRead until enough bytes are buffered or ReadTimeout
 * passes and then reads them. GetLogData hands out the entries and starts a new queue. The logging
 * members hide rather than override SerialPort's, so they run only through a SerialPortExtension
 * reference.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;


namespace PelreLin.CYVORA.Communication
{
    public class SerialPortExtension : SerialPort, ISerialPort
    { 
         
        #region Setting 
        /// <summary>
        /// Log store shared by every logging path; it must exist before any logging setter runs,
        /// and InitSetting and GetLogData each replace it.
        /// </summary>
        ConcurrentQueue_MaxCount<LogStruct> LogStructList;
        /// <summary>
        /// Checked only by Send; setting changes, Open, Close, Read and Recv log regardless.
        /// </summary>
        public bool EnableLog;
        /// <summary>
        /// Each hiding setter assigns the base first, so a value the base rejects throws before
        /// anything is logged.
        /// </summary>
        new public int BaudRate
        {
            get { return base.BaudRate; }
            set
            {
                base.BaudRate = value;
                LogData(LogType.Info, "", "Set Baudrate:" + base.BaudRate);
            }
        }
        new public int DataBits
        {
            get { return base.DataBits; }
            set
            {
                base.DataBits = value;
                LogData(LogType.Info, "", "Set DataBits:" + base.DataBits);

            }
        }
        new public Parity Parity
        {
            get { return base.Parity; }
            set
            {
                base.Parity = value;
                LogData(LogType.Info, "", "Set Parity:" + base.Parity);

            }
        }
        new public StopBits StopBits
        {
            get { return base.StopBits; }
            set
            {
                base.StopBits = value;
                LogData(LogType.Info, "", "Set StopBits:" + base.StopBits);

            }
        }
        /// <summary>
        /// Recv also uses this as its polling limit in milliseconds; with InfiniteTimeout (-1) its
        /// loop runs once and reports Timeout.
        /// </summary>
        new public int ReadTimeout
        {
            get { return base.ReadTimeout; }
            set
            {
                base.ReadTimeout = value;
                LogData(LogType.Info, "", "Set ReadTimeout:" + base.ReadTimeout);

            }
        }
        /// <summary>
        /// Applies to the current queue object only; GetLogData and InitSetting create a new one.
        /// </summary>
        public int LogLimitCount
        {
            get { return LogStructList.MaxCount; }
            set { LogStructList.MaxCount = value; }
        }
        #endregion

        #region Constructor 
		/// <summary>
		/// Each shorter constructor fills one default and chains on: port "None", 9600 baud, no
		/// parity, 8 data bits, one stop bit.
		/// </summary>
		public SerialPortExtension():this("None")
		{
 
		}
		public SerialPortExtension(string portName):this(portName, 9600)
		{
 
		}
		public SerialPortExtension(string portName, int baudRate):this(portName, baudRate, Parity.None)
		{
 
		}
		public SerialPortExtension(string portName, int baudRate, Parity parity):this(portName, baudRate, parity, 8)
		{
 
		}
		public SerialPortExtension(string portName, int baudRate, Parity parity, int dataBits):this(portName, baudRate, parity, dataBits, StopBits.One)
		{
 
		}
		public SerialPortExtension(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            // Must run first, since the logging setters below enqueue into the queue InitSetting
            // creates.
            InitSetting();
            this.PortName = portName;
            this.BaudRate = baudRate;
            this.Parity = parity;
            this.DataBits = dataBits;
            this.StopBits = stopBits;
        }
        #endregion

        #region 繼承基礎SerialPort
        /// <summary>
        /// Calling it later also drops queued entries, resets both timeouts to 1000 ms and
        /// re-enables Send logging.
        /// </summary>
        public void InitSetting()
        {
            LogStructList = new ConcurrentQueue_MaxCount<LogStruct>();
            ReadTimeout = 1000;
            WriteTimeout = 1000;
            EnableLog = true;
        }
        new public void Open()
        {
            // Logged before base.Open, so the entry stays even when opening throws.
            LogData(LogType.Info, "", $"{PortName} Open");
            base.Open();
        }
        new public void Close()
        {
            LogData(LogType.Info, "", $"COM Closed");
            base.Close();
        }

        #endregion

        #region Comm操作 
        /// <summary>
        /// 將資料送出Port 
        /// </summary>
        public void Send(byte[] data)
        {
            if (!EnableLog) { Write(data, 0, data.Length); return; }
            LogData(LogType.Send, Write, data, 0, data.Length);
        }
        /// <summary>
        /// 發送資料後回傳資料
        /// </summary>
        /// <param name="sendData">要送的資料</param>
        /// <param name="readSize">設0為全部讀取</param>
        public Status SendAndRecv(byte[] sendData, int readSize, out byte[] readBuf, int delayAfterSend = 0, int readPollingDelay = 0)
        {
            readBuf = null;
            if (!IsOpen) { return Status.Exception; }
            Send(sendData);
            // A readSize of -1 means send only: Pass is returned right after writing, before the
            // delay, with readBuf null.
            if (readSize == -1) { return Status.Pass; }
            Utils.Sleep(delayAfterSend);
            // 0 takes whatever is buffered after the delay, e.g. 12 bytes waiting gives a 12-byte
            // buffer.
            if (readSize == 0)
                readSize = BytesToRead;
            readBuf = new byte[readSize];
            return Recv(ref readBuf, readSize, readPollingDelay);
        }
        /// <summary>
        /// 強制讀取Size大小的資料
        /// </summary>
        public Status Read(ref byte[] readBuf, int offset, int readSize)
        {
            var start = DateTime.Now;
            var end = DateTime.Now;
            string status = "";
            try
            {
                int bytesRead = 0;
                int totalBytesRead = 0;
                bytesRead = 0;
                // Each base.Read may return fewer bytes and blocks up to ReadTimeout, so filling
                // continues at offset + totalBytesRead until readSize bytes are in.
                do
                {
                    // Filling starts at offset.
                    bytesRead = base.Read(readBuf, offset + totalBytesRead, readSize - totalBytesRead);
                    totalBytesRead += bytesRead;
                } while (totalBytesRead < readSize);
                end = DateTime.Now;
                status = "Pass";
                return Status.Pass;
            }
            catch (TimeoutException)
            {
                // On timeout, the remaining buffered bytes are read in again from offset, over the
                // partial data.
                base.Read(readBuf, offset, BytesToRead);
                end = DateTime.Now;
                status = "ReadTimeout";
                return Status.Timeout;
            }
            catch (Exception e)
            {
                end = DateTime.Now;
                status = e.ToString();
                return Status.Exception;
            }
            finally
            {
                // One Recv entry per outcome, with the result text in Info and Status left empty.
                LogStructList.Enqueue(new LogStruct() { Start = start, End = end, LogType = LogType.Recv, Info = status, Data = readBuf });
            }
        }
        /// <summary>
        /// 等待Recv必要Size在等待Timeout Limit時間時回傳結果
        /// </summary>
        public Status Recv(ref byte[] readBuf, int readSize, int pollingDelay = 0)
        {
            try
            {
                System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
                // Checks at least once, sleeping pollingDelay ms per turn, until readSize bytes
                // are buffered or ReadTimeout ms pass.
                do
                {
                    System.Threading.Thread.Sleep(pollingDelay);
                } while (BytesToRead < readSize && sw.ElapsedMilliseconds < ReadTimeout);

                // Judged from elapsed time alone. Example: readSize 10, ReadTimeout 1000, 6 bytes
                // buffered by then: readSize becomes 6, six bytes are read, Timeout is returned.
                var timedOut = sw.ElapsedMilliseconds >= ReadTimeout;
                var status = timedOut ? Status.Timeout : Status.Pass;
                var info = timedOut ? "ReadTimeout" : "ReadPASS";
                if (timedOut)
                {
                    // Only shrinks readSize, so more waiting bytes than requested never overrun
                    // the buffer.
                    if (BytesToRead <= readSize)
                    {
                        readSize = BytesToRead;
                    }
                }

                // Binds to the inherited SerialPort.Read(byte[], int, int), the only Read fitting
                // the Func delegate; it may return fewer bytes, and LogData discards the count.
                LogData(LogType.Recv, Read, readBuf, 0, readSize, status.ToString(), info);
                return status;
            }
            catch (Exception e)
            {
                LogData(LogType.Recv, $"{Status.Exception}", e.ToString());
                return Status.Exception;
            }
        }
        public (Status status, byte[] readBuf) Recv(int readSize, int pollingDelay = 0)
        {
            byte[] buf = new byte[readSize];
            var status = Recv(ref buf, readSize, pollingDelay);
            return (status, buf);
        }
        /// <summary>
        /// 取得Log資料
        /// </summary>
        public List<LogStruct> GetLogData()
        {
            // Copies the entries, then swaps in an empty queue, so a later call returns only newer
            // entries.
            var table = LogStructList.ToList();
            LogStructList = new ConcurrentQueue_MaxCount<LogStruct>();
            return table;
        }
        #endregion
        #region 用於儲存LogData
        void LogData(LogType logType, Action<byte[], int, int> action, byte[] buf, int par2, int par3, string status = "", string info = "")
        {
            // Start and End bracket just the wrapped call; Data keeps the array reference, so
            // later changes to it show in the log.
            DateTime sw = DateTime.Now;
            action(buf, par2, par3);
            DateTime end = DateTime.Now;
            LogStructList.Enqueue(new LogStruct() { Start = sw, End = end, LogType = logType, Status = status, Data = buf, Info = info });
        }
        void LogData(LogType logType, Func<byte[], int, int, int> func, byte[] buf, int par2, int par3, string status = "", string info = "")
        {
            DateTime sw = DateTime.Now;
            func(buf, par2, par3);
            DateTime end = DateTime.Now;
            LogStructList.Enqueue(new LogStruct() { Start = sw, End = end, LogType = logType, Status = status, Data = buf, Info = info });
        }
        void LogData(LogType logType, string status = "", string info = "")
        {
            DateTime sw = DateTime.Now;
            LogStructList.Enqueue(new LogStruct() { Start = sw, End = sw, LogType = logType, Status = status, Info = info });
        }
        #endregion

        #region ISerialPort
        /// <summary>
        /// Reached only through an ISerialPort reference; each forwards straight to the base
        /// member.
        /// </summary>
        int ISerialPort.BytesToRead => base.BytesToRead;
        int ISerialPort.BytesToWrite => base.BytesToWrite;
        bool ISerialPort.IsOpen => base.IsOpen;
        string ISerialPort.PortName { get => base.PortName; set => base.PortName = value; }
        int ISerialPort.ReadBufferSize { get => base.ReadBufferSize; set => base.ReadBufferSize = value; }
        int ISerialPort.WriteBufferSize { get => base.WriteBufferSize; set => base.WriteBufferSize = value; }
        int ISerialPort.WriteTimeout { get => base.WriteTimeout; set => base.WriteTimeout = value; }

        void ISerialPort.DiscardInBuffer()=> base.DiscardInBuffer();
        void ISerialPort.DiscardOutBuffer() => base.DiscardOutBuffer();
        #endregion ISerialPort
    }
}
