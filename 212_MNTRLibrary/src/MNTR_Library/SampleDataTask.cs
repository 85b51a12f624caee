/*
 * Polls a serial port from a 1 ms periodic timer while the device streams scope data, and reads in
 * whole 806-byte frames. It cuts the bytes at each scope header into scope frames and acks. Scope
 * frames go into a bounded list under ScopeDataLock, which GetScopeData drains as copies. Acks go
 * to the command queue, tagged with the source of the command sent before that read. A queued
 * command is popped only in the gap after a quick read, and never on two reads in a row. Start
 * must run before ticks arrive; Stop halts them and clears the port's scope-mode flag.
 */
using PelreLin.CYVORA.Communication;
using Multimedia;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace MNTR_Library
{
    internal class SampleDataTask
    {
        /// <summary>
        /// Length of one scope frame with its header; reads and slicing below are sized in
        /// multiples of it.
        /// </summary>
        private short scopeDataSize = 806;

        private Configure configure;
        private CmdQueueProcessor cmdQueue;

        public System.Action SetScopeToLowSpdMode;

        private Multimedia.Timer mmTimer;                   //波型採樣Timer
        private Stopwatch stopwatch = new Stopwatch();
        private Stopwatch mmTmrStopwatch = new Stopwatch();
        /// <summary>
        /// Time between the two latest ticks that found less than one frame waiting.
        /// </summary>
        private long mmTmrStopwatchElapse = 0;

        private int pastBytesToRead;
        private int quiValue = 0;

        /// <summary>
        /// Counts ticks that found less than one frame waiting; any tick with a full frame resets
        /// it.
        /// </summary>
        private int scopeFailCount = 0;

        /// <summary>
        /// A slice of 5 to 256 bytes is treated as an ack.
        /// </summary>
        private int modbusAckMinSize = 5;   //鏈結測試回覆
        private int modbusAckMaxSize = 256;


        private PelreLin.CYVORA.Communication.Status fastTaskRecvStatus;

        /// <summary>
        /// Source of the command popped after the latest read, or None if none was sent.
        /// </summary>
        private CmdSource cmdSource = CmdSource.None;
        /// <summary>
        /// cmdSource as it stood when the current read began; acks in this read are tagged with it.
        /// </summary>
        private CmdSource preCmdSource = CmdSource.None;

        private double elapseTime;

        private List<byte[]> ScopeDatas = new List<byte[]>();
        private object ScopeDataLock = new object();


        #region Debug
        public List<int> debugList = new List<int>();
        public List<byte[]> debugListArr = new List<byte[]>();
        #endregion

        /// <summary>
        /// Count &gt; 2000 drops the oldest before adding, so the list holds at most 2001 frames.
        /// </summary>
        public int MaxSampleDataBuffer = 2000;

        public SampleDataTask(Configure configure, CmdQueueProcessor cmdQueue, Action setScopeToLowSpdMode)
        {
            this.configure = configure;
            this.cmdQueue = cmdQueue;
            this.SetScopeToLowSpdMode = setScopeToLowSpdMode;
        }

        /// <summary>
        /// Runs on the timer's own thread. Any exception stops sampling and is stored in configure
        /// rather than rethrown; Timer.Stop skips its join when called from its own Tick, so
        /// stopping here cannot block on itself.
        /// </summary>
        private void FastTask20msTmr_Tick(object sender, EventArgs e)
        {
            try
            {
                FastTask20msFunc();
            }
            catch (Exception err)
            {
                this.Stop();
                configure.ErrorState = ErrorState.Exception;
                configure.Exception = err;
            }
 

        }

        private void FastTask20msFunc()
        {
            pastBytesToRead = configure.mntr_port.BytesToRead;

            if(pastBytesToRead >= this.scopeDataSize)
            {
                configure.mntr_port.isScopeMode = true;
                // Whole frames waiting; e.g. 2000 bytes gives 2, and the read below asks for (2 +
                // 1) * 806 = 2418 bytes.
                quiValue = pastBytesToRead / this.scopeDataSize;
                scopeFailCount = 0;

                // Restarted before the reads, so elapseTime covers both reads and the header
                // alignment.
                stopwatch.Restart();
                (PelreLin.CYVORA.Communication.Status v1, byte[] data) = configure.mntr_port.SampleDataRecv((quiValue + 1) * this.scopeDataSize);
                fastTaskRecvStatus = v1;
                if(fastTaskRecvStatus == Status.Pass)
                {
                    preCmdSource = cmdSource;

                    (bool isHeader, int firstScopeHeadIndex) = FindFirstScopeHeaderIndex(data);

                    // Without a scope header the bytes are dropped and cmdSource is left as it
                    // was.
                    if (!isHeader) { return; }

                    // A start offset leaves the last frame cut short, so firstScopeHeadIndex + 806
                    // more bytes are appended; e.g. a header at 10 adds 816 bytes.
                    if (firstScopeHeadIndex > 0)
                    {
                        (PelreLin.CYVORA.Communication.Status v2, byte[] data1) = configure.mntr_port.SampleDataRecv(firstScopeHeadIndex + this.scopeDataSize);
                        fastTaskRecvStatus = v2;
                        byte[] notNullData_1 = data1;

                        data = data.Concat(notNullData_1).ToArray();

                    }


                    // Sends at most one queued command, outer ones first, and only if none went
                    // out after the previous read and this read took under 22 ms. The next read
                    // always resets cmdSource to None, so commands never go out on two reads in a
                    // row.
                    if (preCmdSource == CmdSource.None)
                    {
                        elapseTime = stopwatch.Elapsed.TotalMilliseconds;
                        if (elapseTime < 22)
                        {
                            if (cmdQueue.OuterCmdQueueCount > 0)
                            {
                                delayms(0.2);
                                cmdQueue.PopCmd(CmdSource.Outer);
                                cmdSource = CmdSource.Outer;
                            }
                            else if (cmdQueue.MntrCmdQueueCount > 0)
                            {
                                delayms(0.2);
                                cmdQueue.PopCmd(CmdSource.Mntr);
                                cmdSource = CmdSource.Mntr;
                            }
                        }
                        else
                        {
                            cmdSource = CmdSource.None;
                        }
                    }
                    else
                    {
                        cmdSource = CmdSource.None;
                    }

                    // preCmdSource, not the command just popped, owns any ack in this data.
                    ProcessScopeData(data, preCmdSource);


                }
            }
            else
            {
                quiValue = 0;
                scopeFailCount += 1;

                // A gap over 100 ms since the previous empty tick is subtracted from the count;
                // e.g. 150 ms turns 1 into -149, so a stalled timer thread does not count toward
                // low-speed mode.
                mmTmrStopwatchElapse = mmTmrStopwatch.ElapsedMilliseconds;
                mmTmrStopwatch.Restart();

                if (mmTmrStopwatchElapse > 100)
                {
                    scopeFailCount -= ((int)(mmTmrStopwatchElapse));
                }

                // 1050 net empty ticks, about a second if ticks keep the 1 ms period, hand the
                // port back to low-speed mode.
                if(scopeFailCount >= 1050)
                {
                    scopeFailCount = 0;
                    SetScopeToLowSpdMode.Invoke();
                }
            }
        }

        /// <summary>
        /// Busy-waits on the shared stopwatch and restarts it, so elapseTime must be read before
        /// this is called.
        /// </summary>
        private void delayms(double ms)
        {
            stopwatch.Restart();
            while (stopwatch.Elapsed.TotalMilliseconds < ms) { }
        }

        /// <summary>
        /// Creates the timer once with a 1 ms period, so restarting sampling never attaches the
        /// Tick handler twice.
        /// </summary>
        private void newMMTimer()
        {
            if (mmTimer == null)
            {
                mmTimer = new Multimedia.Timer();
                mmTimer.Mode = TimerMode.Periodic;
                mmTimer.Period = 1;
                mmTimer.Resolution = 0;
                mmTimer.Tick += new EventHandler(FastTask20msTmr_Tick);
            }
        }

        /// <summary>
        /// Ack slices go to the command queue with the given source; NA slices are kept in
        /// debugListArr.
        /// </summary>
        private void ProcessScopeData(byte[] inputData, CmdSource cmdSource)
        {
            List<(CropDataType DataType, int StartIndex, int Count)> cropDataInfos = ProduceCropDataInfo(inputData);

            foreach((CropDataType DataType, int StartIndex, int Count) info in cropDataInfos)
            {
                byte[] croppedData = inputData.Skip(info.StartIndex).Take(info.Count).ToArray();
                if (info.DataType == CropDataType.Scope)
                {
                    SetScopeData(croppedData);

                }
                else if (info.DataType == CropDataType.Ack)
                {
                    cmdQueue.AddAck(croppedData, cmdSource);
                }
                else
                {
                    debugListArr.Add(croppedData);
                }
            }
        }

        /// <summary>
        /// 找出所有MNTR的正確Header的Index
        /// </summary>
        /// <param name="inputData">輸入數據陣列</param>
        /// <returns>一個包含所有符合條件的索引的列表 (List<int>)</returns>
        private List<int> FindAllScopeHeaderIndex(byte[] inputData)
        {
            // Last start index where a whole header fits; if the data is shorter than the header,
            // the loop does not run.
            int scanLimit = inputData.Length - DataMap.HeaderDictionary[DataHeader.Scope].Length + 1;
            List<int> allMatches = new List<int>();

            for (int i = 0; i < scanLimit; i++)
            {
                if (ArrayCompare(inputData, DataMap.HeaderDictionary[DataHeader.Scope], i))
                {
                    allMatches.Add(i);
                }
            }

            return allMatches;
        }

        /// <summary>
        /// Cuts the data at each header, with the end of the data as a final cut. Example: a
        /// 20-byte ack, then headers at 20 and 826 in 1632 bytes, gives cuts 0, 20, 826, 1632. That
        /// yields an Ack of 20 bytes, then two Scope frames of 806 bytes.
        /// </summary>
        private List<(CropDataType DataType, int StartIndex, int Count)> ProduceCropDataInfo(byte[] inputData)
        {
            List<int> headerInds = FindAllScopeHeaderIndex(inputData);

            List<(CropDataType DataType, int StartIndex, int Count)> cropDataInfos = new List<(CropDataType DataType, int StartIndex, int Count)> ();

            if (headerInds.Count > 0)
            {
                // With no header, only the end index is added and the loop yields nothing.
                if (headerInds[0] != 0)
                {
                    headerInds.Insert(0, 0);
                }
            }

            headerInds.Add(inputData.Length);
            int _size;
            for (int i = 0; i < headerInds.Count - 1; i++)
            {
                _size = headerInds[i + 1] - headerInds[i];

                if (_size == this.scopeDataSize)
                {
                    cropDataInfos.Add((CropDataType.Scope, headerInds[i], this.scopeDataSize));
                }
                else if (_size <= this.modbusAckMaxSize && _size >= this.modbusAckMinSize && i == 0)     //只允許第一個ACK
                {
                    cropDataInfos.Add((CropDataType.Ack, headerInds[i], _size));
                }
                else if (_size > this.scopeDataSize)
                {
                    cropDataInfos.Add((CropDataType.Scope, headerInds[i], this.scopeDataSize));

                    int _lastItem = _size - this.scopeDataSize;

                    if (_lastItem >= this.modbusAckMinSize)
                    {
                        cropDataInfos.Add((CropDataType.Ack, headerInds[i] + this.scopeDataSize, _lastItem));
                    }
                }
                else if (_size < this.scopeDataSize && _size > this.modbusAckMaxSize)
                {
                    cropDataInfos.Add((CropDataType.NA, headerInds[i], _size));

                }
            }

            return cropDataInfos;
        }



        /// <summary>
        /// Scans every index; ArrayCompare rejects the positions too near the end.
        /// </summary>
        private (bool isHeader, int firstHeadInd) FindFirstScopeHeaderIndex(byte[] inputData)
        {
            for (int i = 0; i < inputData.Length; i++)
            {
                if (ArrayCompare(inputData, DataMap.HeaderDictionary[DataHeader.Scope], i))
                {
                    return (true, i);
                }
            }

            return (false, 0);
        }

        /// <summary>
        /// 比較輸入陣列sourceArray是否含有compareArray
        /// </summary>
        /// <param name="sourceArray">byte陣列基準</param>
        /// <param name="compareArray">byte陣列</param>
        /// <param name="sourceStartIndex">sourceArray的起始位置開始比較</param>
        /// <returns></returns>
        private bool ArrayCompare(byte[] sourceArray, byte[] compareArray, int sourceStartIndex)
        {
            // Rejects a start where the compared bytes would run past the end of sourceArray.
            if (sourceArray.Length < compareArray.Length + sourceStartIndex)
            {
                return false;
            }

            for (int i = 0; i < compareArray.Length; i++)
            {
                if (sourceArray[i + sourceStartIndex] != compareArray[i])
                {
                    return false;
                }
            }

            return true;
        }

        private void SetScopeData(byte[] data)
        {
            Monitor.Enter(ScopeDataLock);

            if(ScopeDatas.Count > MaxSampleDataBuffer)
            {
                ScopeDatas.RemoveAt(0);
            }
            ScopeDatas.Add(data);

            Monitor.Exit(ScopeDataLock);
        }

        /// <summary>
        /// Clears the command queue first so commands queued before sampling are not sent;
        /// Timer.Start does nothing if the timer is already running.
        /// </summary>
        public bool Start()
        {
            this.newMMTimer();
            this.cmdQueue.Clear();
            this.stopwatch.Start();
            this.mmTmrStopwatch.Start();
            this.mmTimer.Start();
            return true;
        }

        /// <summary>
        /// Works before Start too, since the timer may still be null; clearing isScopeMode lets
        /// ClearBuffer discard input again.
        /// </summary>
        public void Stop()
        {
            this.stopwatch.Stop();
            this.mmTmrStopwatch.Stop();
            this.mmTimer?.Stop();

            configure.mntr_port.isScopeMode = false;
        }

        /// <summary>
        /// Returns copies and empties the list, so each frame reaches only one caller, once.
        /// </summary>
        public List<byte[]> GetScopeData()
        {
            List<byte[]> _data = new List<byte[]>();

            Monitor.Enter(ScopeDataLock);

            foreach (byte[] dataValue in ScopeDatas)
            {
                byte[] data = new byte[dataValue.Length];

                Array.Copy(dataValue, data, dataValue.Length);
                _data.Add(data);
            }
            this.ScopeDatas.Clear();

            Monitor.Exit(ScopeDataLock);
            return _data;
        }
    }
}
