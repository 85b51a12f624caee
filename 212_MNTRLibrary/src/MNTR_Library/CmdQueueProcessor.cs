/*
 * Holds pending commands and received acknowledgements in two separate lanes, Outer and Mntr,
 * chosen by CmdSource. AddCmd queues a callback together with its payload. PopCmd later dequeues
 * the oldest entry of one lane and runs the callback on that payload. Acks come in through AddAck
 * and are read with FindAck, which returns at once with the first stored ack or a Timeout status.
 * Both command queues share one lock and each ack list has its own, so ack traffic does not wait
 * on a running command.
 */
using PelreLin.CYVORA.Communication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using static MNTR_Library.MNTR_Common;

namespace MNTR_Library
{
    class CmdQueueProcessor
    {
        /// <summary>
        /// Each entry pairs the action to run with the bytes passed to it when popped.
        /// </summary>
        Queue<ValueTuple<Action<byte[]>, byte[]>> outerCmdQueue = new Queue<ValueTuple<Action<byte[]>, byte[]>>();
        List<byte[]> outerAckQueue = new List<byte[]>();

        Queue<ValueTuple<Action<byte[]>, byte[]>> MntrCmdQueue = new Queue<ValueTuple<Action<byte[]>, byte[]>>();
        List<byte[]> MntrAckQueue = new List<byte[]>();

        /// <summary>
        /// Guards both command queues, so a command popped from either lane blocks adds to both
        /// lanes until it returns.
        /// </summary>
        object cmdQueueLock = new object();
        object MntrAckQueueLock = new object();
        object OuterAckQueueLock = new object();
        object waitAckFlagLock = new object();

        public bool WaitAckFlag = false;

        public int OuterCmdQueueCount
        {
            get { return outerCmdQueue.Count(); }
        }

        public int MntrCmdQueueCount
        {
            get { return MntrCmdQueue.Count(); }
        }

        public int OuterAckQueueCount
        {
            get { return outerAckQueue.Count(); }
        }

        public int MntrAckQueueCount
        {
            get { return MntrAckQueue.Count(); }
        }

        public void Clear()
        {
            // Drops pending commands without running them and discards unread acks in both lanes.
            MntrAckQueue.Clear();
            MntrCmdQueue.Clear();
            outerAckQueue.Clear();
            outerCmdQueue.Clear();
        }

        //===============================  cmd ========================================

        /// <summary>
        /// 將 cmd 加入特定的 Cmd搜尋
        /// </summary>
        /// <param name="func"></param>
        /// <param name="sendData"></param>
        /// <param name="cmdSource"></param>
        public void AddCmd(Action<byte[]> func, byte[] sendData, CmdSource cmdSource)
        {
            Monitor.Enter(cmdQueueLock);
            // A CmdSource other than Outer or Mntr queues nothing.
            if (cmdSource == CmdSource.Outer)
            {
                outerCmdQueue.Enqueue(ValueTuple.Create(func, sendData));
            }
            else if (cmdSource == CmdSource.Mntr)
            {
                MntrCmdQueue.Enqueue(ValueTuple.Create(func, sendData));
            }
            Monitor.Exit(cmdQueueLock);
        }

        /// <summary>
        /// Hold the most recently popped command; each pop overwrites them.
        /// </summary>
        Action<byte[]> popFunc;
        byte[] popSendData;
        /// <summary>
        /// 取出 cmd 執行
        /// </summary>
        /// <param name="cmdSource"></param>
        public void PopCmd(CmdSource cmdSource)
        {
            Monitor.Enter(cmdQueueLock);
            try
            {
            ValueTuple<Action<byte[]>, byte[]> temp;
            if (cmdSource == CmdSource.Outer)
            {
                // Dequeue on an empty queue throws InvalidOperationException, and the finally
                // block still releases the lock.
                temp = outerCmdQueue.Dequeue();
                popFunc = temp.Item1;
                popSendData = temp.Item2;
                // The callback runs inside the lock, so AddCmd and PopCmd on other threads wait
                // until it returns; calls from the same thread re-enter, because Monitor locks are
                // reentrant.
                popFunc(popSendData);
            }
            else if (cmdSource == CmdSource.Mntr)
            {
                temp = MntrCmdQueue.Dequeue();
                popFunc = temp.Item1;
                popSendData = temp.Item2;
                popFunc(popSendData);
            }
            }
            finally
            {
                Monitor.Exit(cmdQueueLock);
            }
        }

        //=========================  ack  ======================

        /// <summary>
        /// 將收到的 ack 存儲，讓 Cmd不用繼續 ReadComport
        /// </summary>
        /// <param name="ackData"></param>
        /// <param name="cmdSource"></param>
        public void AddAck(byte[] ackData, CmdSource cmdSource)
        {
            // An ack from any other source is dropped.
            if (cmdSource == CmdSource.Outer)
            {
                Monitor.Enter(OuterAckQueueLock);
                outerAckQueue.Add(ackData);
                Monitor.Exit(OuterAckQueueLock);
            }
            else if (cmdSource == CmdSource.Mntr)
            {
                Monitor.Enter(MntrAckQueueLock);
                MntrAckQueue.Add(ackData);
                Monitor.Exit(MntrAckQueueLock);
            }
        }

        /// <summary>
        /// 查詢 Cmd 執行後的回應
        /// </summary>
        /// <param name="cmdSource"></param>
        /// <returns></returns>
        public ValueTuple<AckStatus, byte[]> FindAck(CmdSource cmdSource)
        {
            if (cmdSource == CmdSource.Outer)
            {
                Monitor.Enter(OuterAckQueueLock);
                if (outerAckQueue.Count > 0)
                {
                    // Only the first stored ack is returned and clearing the list throws away the
                    // rest, so if two acks arrive before one FindAck, only the earlier one is
                    // seen.
                    var result = outerAckQueue[0];
                    outerAckQueue.Clear();

                    Monitor.Exit(OuterAckQueueLock);
                    return new ValueTuple<AckStatus, byte[]>(AckStatus.Pass, result);
                }
                Monitor.Exit(OuterAckQueueLock);
            }
            else if (cmdSource == CmdSource.Mntr)
            {
                Monitor.Enter(MntrAckQueueLock);
                if (MntrAckQueue.Count > 0)
                {
                    var result = MntrAckQueue[0];
                    MntrAckQueue.Clear();

                    Monitor.Exit(MntrAckQueueLock);
                    return new ValueTuple<AckStatus, byte[]>(AckStatus.Pass, result);
                }
                Monitor.Exit(MntrAckQueueLock);
            }


            // Nothing waits here: an empty list, or an unknown source, yields Timeout with an
            // empty array, and callers must poll again.
            return new ValueTuple<AckStatus, byte[]>(AckStatus.Timeout, new byte[] { });
        }
    }
}
