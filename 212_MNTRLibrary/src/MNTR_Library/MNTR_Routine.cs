using PelreLin.CYVORA.Communication;
using System;
using System.Threading;
using System.Diagnostics;

namespace MNTR_Library
{
    class MNTR_Routine
    {
        Configure configure;
        CmdQueueProcessor cmdQueue;
        bool cts;
        object ctsObj = new object();
        volatile Thread worker;
        public int routineTime = 100;
        Stopwatch timer;
        public bool WithLenInfo = true;
        /// <summary>
        /// The method initialize for MNTR_Routine.
        /// </summary>
        /// <param name="configure"></param>
        public MNTR_Routine(Configure configure, CmdQueueProcessor cmdQueue)
        {
            this.configure = configure;
            this.cmdQueue = cmdQueue;
            cts = true;
        }

        private void TryRoutinTask()
        {
            try
            {
                routineTask();
            }
            catch (Exception e)
            {
                // Any exception is recorded on the configuration and ends polling instead of
                // taking down the process.
                configure.ErrorState = ErrorState.Exception;
                configure.Exception = e;
                Stop();
            }
        }

        public enum TaskTypeEnum
        {
            Modbus,
            FF79Sub01
        }

        public TaskTypeEnum TaskType = TaskTypeEnum.Modbus;

        void routineTask()
        {
            Status status;
            byte totalFail = 0;
            byte failCount = 3;
            byte[] TaskCmdArray = null;
            int recvSize = 1;

            if (TaskType == TaskTypeEnum.Modbus)
            {
                // The seven-byte Modbus read reply, plus the optional length prefix configured for
                // acks.
                recvSize = (byte)(7 + configure.LenInfoSize);
                TaskCmdArray = new byte[8]
                {
                    0xFF, 0x03, 0x00, 0x01, // addr of parameter 1
                    0x00, 0x01, 0xC0, 0x14, // read total size 2 bytes for parameter 1                
                };
            }
            else if(TaskType == TaskTypeEnum.FF79Sub01)
            {
                recvSize = (byte)(16 + configure.LenInfoSize);
                TaskCmdArray = new byte[]
                {
                    0xFF, 0x79, // command
                    0x00,  0x01, // len
                    0x20, 0x29, // sub_function
                };
            }          

            while (cts)
            {
                // Sleeps before every poll, so the first keep-alive goes out one routineTime after
                // Start.
                Thread.Sleep(routineTime);
                if (!cts || Thread.CurrentThread != worker)
                {
                    return;
                }
                // Leaving scope mode ends the thread without clearing cts.
                if (!configure.mntr_port.isScopeMode)
                {
                    return;
                }
                else if (cmdQueue.MntrCmdQueueCount == 0)
                {
                    byte[] DesArray = new byte[recvSize];
                    // The checksum start index is reset before each send so keep-alive frames are
                    // checked from byte 0.
                    configure.commIO.CalcCheckSumStartIndex = 0;
                    configure.mntr_port.InnerSend(TaskCmdArray);
                    status = configure.mntr_port.InnerRecv(ref DesArray, recvSize);

                    if (status == Status.Pass)
                    {
                        totalFail = 0;
                    }
                    else
                    {
                        totalFail++;
                        // Three consecutive failures stop the loop; any success resets the
                        // counter.
                        if (totalFail == failCount)
                        {
                            Stop();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The method is to start the routien task.
        /// </summary>
        public void Start()
        {
            // Each call starts a new thread; an earlier thread ends after its current sleep.
            SafeSetCts(true);
            Thread t = new Thread(new ThreadStart(TryRoutinTask));
            worker = t;
            t.Start();
        }

        /// <summary>
        /// The method is to stop the routien task.
        /// </summary>
        public void Stop()
        {
            SafeSetCts(false);
        }

        void SafeSetCts(bool value)
        {
            Monitor.Enter(ctsObj);
            cts = value;
            Monitor.Exit(ctsObj);
        }


        /// <summary>
        /// The method set and start the individual dowork time to avoid times to sleep the main thread.
        /// </summary>
        void StartDoWorkTimer()
        {
            timer = new Stopwatch();
            timer.Start();
        }

        /// <summary>
        /// To check the dowork is need to be execute.
        /// </summary>
        /// <returns>true if need to go execute the dowork</returns>
        bool NeedToWork()
        {
            // Restarts the stopwatch on each hit so work is due once per routineTime;
            // StartDoWorkTimer must run first.
            if (timer.ElapsedMilliseconds >= routineTime)
            {
                timer.Restart();
                return true;
            }
            return false;
        }
    }
}
