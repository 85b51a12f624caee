using System.Linq;
using System.Threading;
using PelreLin.CYVORA.Communication;

namespace MNTR_Library
{
    /// <summary>
    /// COM Port functions and comfire with <c>ISerialPort</c>
    /// </summary>
    internal class MNTRSerialPort : PelreLin.CYVORA.Communication.SerialPort_Kernel, PelreLin.CYVORA.Communication.ISerialPort
    {
        byte[] tempCRC;
        byte[] tempRecvData;
        byte retryTime = 20;
        internal CmdQueueProcessor cmdQueue;
        bool _isScopeMode = false;
        public bool isScopeMode
        {
            get 
            {
                lock (lockObj)
                {
                    return _isScopeMode;
                }
            }
            set 
            {
                lock (lockObj)
                {
                    _isScopeMode = value;
                    // Outside scope mode the port is read directly with a 300 ms timeout; scope
                    // mode raises it to 900 ms.
                    if (value == false)
                    {
                        base.ReadTimeout = 300;
                    }
                    else
                    {
                        base.ReadTimeout = 900;
                    }
                }
            }
        }
        object lockObj = new object();
        object SendAndRecvlockObj = new object();
        byte mntrModbusStation = 255;
        byte outerModbusStation = 255;
        PelreLin.CYVORA.Communication.ModbusRTU rtu = new ModbusRTU(null);

        /// <summary>
        /// Method to initial update.
        /// </summary>
        public MNTRSerialPort()
        {
            base.ReadTimeout = 300;
            base.WriteTimeout = 300;
        }

        /// <summary>
        /// The max delay time for waiting MNTR dealing Scope command.
        /// </summary>
        public int ScopeModeTimeout = 160;

        (Status status, byte[] ackData) ProcessRecv(CmdSource cmdSource)
        {
            // With the defaults, 160 / 20 gives 8 polls of 20 ms, so a scope-mode reply is awaited
            // for about 160 ms before Failure is returned; a ScopeModeTimeout below retryTime
            // gives zero polls and fails at once.
            int maxWaitCount = ScopeModeTimeout / retryTime;
            for (int waitIndex = 0; waitIndex < maxWaitCount; waitIndex++)
            {
                Thread.Sleep(retryTime);
                (AckStatus ackStatus, byte[] ackData) result = cmdQueue.FindAck(cmdSource);
                if (result.ackStatus == AckStatus.Pass && result.ackData != null)
                {
                    // The first byte of the queued ack is dropped, so the returned frame starts at
                    // the station byte, which the next check relies on.
                    tempRecvData = result.ackData.Skip(1).Take(result.ackData.Length - 1).ToArray();
                    // A reply whose station differs from the one the outer caller last sent gets
                    // that station restored and its CRC recomputed, so the caller sees its own
                    // address.
                    if (tempRecvData[0] != outerModbusStation)
                    {
                        ModbusRecvStationConverter(tempRecvData);
                    }
                    return (Status.Pass, tempRecvData);
                }
            }
            // On timeout an empty array is returned, never null, so callers that read ackData get
            // a zero-length buffer.
            return (Status.Timeout, new byte[0]);
        }

        /// <summary>
        /// Rewrites the outer frame in place to address the MNTR station and recomputes the two
        /// trailing CRC bytes; the caller's original station is kept for the reply. The array must
        /// hold at least three bytes.
        /// </summary>
        void ModbusSendStationConverter(byte[] data)
        {
            outerModbusStation = data[0];
            data[0] = mntrModbusStation;
            tempCRC = rtu.EncodeCheckSum(data.Take(data.Length - 2).ToArray());
            data[data.Length - 2] = tempCRC[0];
            data[data.Length - 1] = tempCRC[1];
        }

        /// <summary>
        /// Only one outer station is remembered, so a reply is mapped back to the station of the
        /// most recent outer Send.
        /// </summary>
        void ModbusRecvStationConverter(byte[] data)
        {
            data[0] = outerModbusStation;
            tempCRC = rtu.EncodeCheckSum(data.Take(data.Length - 2).ToArray());
            data[data.Length - 2] = tempCRC[0];
            data[data.Length - 1] = tempCRC[1];
        }

        /// <summary>
        /// Through MNTR handler to send packed command.
        /// </summary>
        /// <param name="data"></param>
        public void Send(byte[] data)
        {
            if (!isScopeMode)
            {
                base.Send(data);
            }
            else if (data[0] == mntrModbusStation)
            {
                cmdQueue.AddCmd(base.Send, data, CmdSource.Mntr);
            }
            else
            {
                // This mutates the caller's buffer, so the same array must not be reused expecting
                // its original station or CRC.
                ModbusSendStationConverter(data);
                cmdQueue.AddCmd(base.Send, data, CmdSource.Outer);
            }
        }
        
        /// <summary>
        /// Through MNTR handler to send inner command.
        /// </summary>
        /// <param name="data"></param>
        public void InnerSend(byte[] data)
        {
            if (!isScopeMode)
            {
                base.Send(data);
            }
            else
            {
                cmdQueue.AddCmd(base.Send, data, CmdSource.Mntr);
            }
        }

        /// <summary>
        /// Through MNTR handler to send packed command.
        /// </summary>
        /// <param name="data"></param>
        public Status SendAndRecv(byte[] sendData, int readSize, out byte[] readBuf, int delayAfterSend = 0, int readPollingDelay = 0)
        {
            // Serialises send/receive pairs so two callers cannot consume each other's queued ack.
            lock (SendAndRecvlockObj)
            {
                if (!isScopeMode)
                {
                    return base.SendAndRecv(sendData, readSize, out readBuf, delayAfterSend, readPollingDelay);
                }
                else
                {
                    InnerSend(sendData);
                    readBuf = null;
                    return InnerRecv(ref readBuf, readSize);
                }
            }
        }

        /// <summary>
        /// Through MNTR handler to dealing recv data. (use timeout to polling)
        /// </summary>
        /// <param name="data"></param>
        public (Status status, byte[] readBuf) Recv(int readSize, int pollingDelay = 0)
        {
            if (!isScopeMode)
            {
                return base.Recv(readSize);
            }
            else
            {
                return ProcessRecv(CmdSource.Outer);
            }
        }

        /// <summary>
        /// Through MNTR handler to dealing recv data. (use timeout to polling)
        /// </summary>
        /// <param name="data"></param>
        public (Status status, byte[] ackData) InnerRecv(int readSize, int pollingDelay = 0)
        {
            if (!isScopeMode)
            {
                return base.Recv(readSize);
            }
            else
            {
                return ProcessRecv(CmdSource.Mntr);
            }
        }

        /// <summary>
        /// Standard Read function which read a byte array to port. (if <c>ReadTimeout</c> less than 0, then read inifnity untill receive the same size of bytes with <c>readSize</c>)
        /// </summary>
        /// <param name="readBuf">Receive <c>byte[]</c> data.</param>
        /// <param name="readSize">Expected receiving data size.</param>
        /// <param name="pollingDelay">Delay time between two read polling.</param>
        /// <returns></returns>
        public Status Recv(ref byte[] readBuf, int readSize, int pollingDelay = 0)
        {
            if (!isScopeMode)
            {
                return base.Read(readBuf, readSize);
            }
            else
            {
                (Status status, byte[] ackData) result = ProcessRecv(CmdSource.Outer);
                readBuf = result.ackData;
                return result.status;
            }
        }

        /// <summary>
        /// Standard Read function which read a byte array to port. (if <c>ReadTimeout</c> less than 0, then read inifnity untill receive the same size of bytes with <c>readSize</c>)
        /// </summary>
        /// <param name="readBuf">Receive <c>byte[]</c> data.</param>
        /// <param name="readSize">Expected receiving data size.</param>
        /// <param name="pollingDelay">Delay time between two read polling.</param>
        /// <returns></returns>
        public Status InnerRecv(ref byte[] readBuf, int readSize, int pollingDelay = 0)
        {
            if (!isScopeMode)
            {
                return base.Read(readBuf, readSize);
            }
            else
            {
                (Status status, byte[] ackData) result = ProcessRecv(CmdSource.Mntr);
                readBuf = result.ackData;
                return result.status;
            }
        }

        /// <summary>
        /// Through serial port to receive sample data.
        /// </summary>
        /// <param name="readSize">Sample expected data size. 800 byte for scope, for sample func is the user set size.</param>
        public (Status status, byte[] ackData) SampleDataRecv(int readSize)
        {
            // Always reads the port directly, even in scope mode, because waveform data bypasses
            // the command queue.
            return base.Recv(readSize);
        }
    }
}
