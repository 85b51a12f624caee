/*
 * Provides the shared base for sequences: name, description and data-type settings with
 * PropertyChanged notification, and batching of Append notifications. Derived classes call
 * OnSequenceChanged after each edit. Non-append actions are raised at once. Appends can be held
 * back until SequenceAddedEventMaxCount of them accumulate or a background timer thread sees
 * SequenceAddedEventMaxDelayTime milliseconds pass, then go out as one Append event covering the
 * whole batch. The batch state and count are shared between the editing thread and that timer
 * thread, and Dispose clears subscribers and aborts the thread.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Xml.Linq;

namespace PelreLin.DranoVel.SignalIO.Sequence
{
    public abstract class SequenceBase : ISequence
    {
        #region private/protected variables

        private string name;
        private string description;
        /// <summary>
        /// Milliseconds an open append batch may wait before the timer thread raises it; 0 turns
        /// batching off so every Append event is raised immediately.
        /// </summary>
        protected int sequenceAddedEventMaxDelayTime = 0;
        /// <summary>
        /// Number of appends in a batch that makes the editing thread raise the batch early,
        /// without waiting for the timer.
        /// </summary>
        protected int squenceAddedEventMaxCount = 0;
        /// <summary>
        /// Physical array slot holding logical item 0 in a derived ring buffer; maintained by
        /// derived classes.
        /// </summary>
        protected int sequenceStartIndex;
        /// <summary>
        /// Appends held in the current batch; the merged event reports them as starting at Count
        /// minus this value.
        /// </summary>
        protected int collectionAddedEventIntervalCount;
        protected int collectionAddedEventStartMillisecond;
        /// <summary>
        /// True while a batch is open; the timer thread polls it and starts its stopwatch when it
        /// turns true.
        /// </summary>
        protected bool IsOnCollectionAddedEventTriggered;
        protected int count;
        protected SequenceDataType sequenceDataType;
        /// <summary>
        /// Created lazily by the timer thread and used only there, to measure how long the open
        /// batch has waited.
        /// </summary>
        protected Stopwatch sw;
        /// <summary>
        /// Started on the first batched append and kept running until Dispose aborts it.
        /// </summary>
        private Thread sequenceChangedTimeupEventTriggerThread;
        private bool acceptsUnsortedData = false;

        #endregion private/protected variables

        #region abstract properties

        public abstract int Capacity { get; set; }

        public abstract string TargetName { get; set; }

        #endregion abstract properties

        #region properties

        public string Name
        {
            get => name;
            protected set
            {
                if (name != value)
                {
                    name = value;

                    OnPropertyChaneged("Name");
                }
            }
        }

        /// <summary>
        /// Count is set without raising PropertyChanged, unlike the other setters in this class.
        /// </summary>
        public int Count
        {
            get => count;
            protected set
            {
                count = value;
            }
        }

        public string Description
        {
            get => description;
            set
            {
                if (description != value)
                {
                    description = value;

                    OnPropertyChaneged("Description");
                }
            }
        }

        public int SequenceAddedEventMaxDelayTime
        {
            get => sequenceAddedEventMaxDelayTime;
            set
            {
                if (sequenceAddedEventMaxDelayTime != value)
                {
                    sequenceAddedEventMaxDelayTime = value;

                    OnPropertyChaneged("SequenceAddedEventMaxDelayTime");
                }
            }
        }

        public int SequenceAddedEventMaxCount
        {
            get => squenceAddedEventMaxCount;
            set
            {
                if (squenceAddedEventMaxCount != value)
                {
                    squenceAddedEventMaxCount = value;

                    OnPropertyChaneged("SequenceAddedEventMaxCount");
                }
            }
        }

        public SequenceDataType SequenceDataType
        {
            get => sequenceDataType;
            protected set
            {
                if (sequenceDataType != value)
                {
                    sequenceDataType = value;

                    OnPropertyChaneged("SequenceDataType");
                }
            }
        }

        public bool AcceptsUnsortedData
        {
            get => acceptsUnsortedData;
            set
            {
                if (acceptsUnsortedData != value)
                {
                    acceptsUnsortedData = value;

                    OnPropertyChaneged("AcceptsUnsortedData");
                }
            }
        }

        #endregion properties

        public event EventHandler<SequenceChangedEventArgs> SequenceChanged;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #region event handles

        /// <summary>
        /// Raises SequenceChanged with the given arguments only when the trigger says so; held
        /// appends are raised later, with merged arguments, by the trigger or the timer thread.
        /// </summary>
        protected void OnSequenceChanged(SequenceChangedEventArgs sequenceChangedEventArgs)
        {
            if (SequenceChangedEventTrigger(sequenceChangedEventArgs))
            {
                SequenceChanged?.Invoke(this, sequenceChangedEventArgs);
            }
        }

        protected void OnPropertyChaneged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #region delay notift sequence changed

        /// <summary>
        /// Returns true when the caller should raise this event as is. Non-Append actions and a
        /// zero delay time pass straight through. Otherwise the first append opens a batch with
        /// count 1 and is held, and each later append adds one. When the batch reaches
        /// SequenceAddedEventMaxCount it is raised here as one event and closed. Example: max count
        /// 5, five appends taking Count from 95 to 100 give one Append event with start 95 and
        /// length 5.
        /// </summary>
        protected bool SequenceChangedEventTrigger(SequenceChangedEventArgs sequenceChangedEventArgs)
        {
            if (sequenceChangedEventArgs.SequenceChangedAction != SequenceChangedAction.Append)
                return true;

            if (SequenceAddedEventMaxDelayTime == 0)
                return true;

            // First append of a batch: start the timer thread if it is not running yet, then hold
            // the event.
            if (!IsOnCollectionAddedEventTriggered)
            {
                if (sequenceChangedTimeupEventTriggerThread == null)
                {
                    sequenceChangedTimeupEventTriggerThread = new Thread(SequenceChangedTimeupEventTrigger);
                    sequenceChangedTimeupEventTriggerThread.IsBackground = true;
                    sequenceChangedTimeupEventTriggerThread.Start();
                }

                collectionAddedEventIntervalCount = 1;
                IsOnCollectionAddedEventTriggered = true;
                return false;
            }

            collectionAddedEventIntervalCount++;
            // With a max count of 0 or 1, this is first reached on the second append, because the
            // first append of a batch always returns early; the batch then flushes with length 2.
            if (collectionAddedEventIntervalCount >= SequenceAddedEventMaxCount)
            {
                IsOnCollectionAddedEventTriggered = false;

                // XySequence's Append calls this inside lock(this), the same lock the timer thread
                // takes before it flushes, so the two flushes do not interleave.
                SequenceChanged?.Invoke(this, new SequenceChangedEventArgs(SequenceChangedAction.Append, Count - collectionAddedEventIntervalCount, collectionAddedEventIntervalCount));
                collectionAddedEventIntervalCount = 0;

                return false;
            }

            return false;
        }

        /// <summary>
        /// Timer loop that never returns. When a batch opens, it restarts the stopwatch once. When
        /// the elapsed time passes SequenceAddedEventMaxDelayTime, it closes the batch and raises
        /// one Append event for the items held so far, even if there are fewer than the max count.
        /// If the editing thread closes the batch by count first, the loop only stops the stopwatch
        /// and waits for the next batch.
        /// </summary>
        private void SequenceChangedTimeupEventTrigger()
        {
            if (sw == null)
                sw = new Stopwatch();

            bool isStarted = false;
            while (true)
            {
                if (IsOnCollectionAddedEventTriggered)
                {
                    if (!isStarted)
                    {     // make sure start only once 
                        isStarted = true;
                        sw.Restart();
                    }

                    if (sw.Elapsed.TotalMilliseconds > SequenceAddedEventMaxDelayTime)
                    {
                        // Locks the instance so the batch count and Count are read together with
                        // appends that run under the same lock.
                        lock (this)
                        {
                            IsOnCollectionAddedEventTriggered = false;
                            isStarted = false;
                            sw.Stop();

                            this.SequenceChanged?.Invoke(this, new SequenceChangedEventArgs(SequenceChangedAction.Append, Count - collectionAddedEventIntervalCount, collectionAddedEventIntervalCount));
                            collectionAddedEventIntervalCount = 0;
                        }
                    }
                }
                else
                {
                    if (isStarted)
                    {
                        isStarted = false;
                        sw.Stop();
                    }
                }

                // SpinUntil with a predicate that is never true simply waits about 1 ms, which
                // sets the poll interval and so the timer's resolution.
                SpinWait.SpinUntil(() => false, 1);
            }
        }

        #endregion

        #endregion event handles

        public abstract void Clear();

        public abstract void DelSequence();

        public abstract string GetDataText(int index);

        public abstract void AppendXml(XElement source);

        #region IDispoable

        /// <summary>
        /// Dispose(false) does nothing here, because all cleanup in this class runs only when
        /// disposing.
        /// </summary>
        ~SequenceBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Setting the events to null drops subscriber references. The timer thread is aborted, and
        /// its field cleared, only if it is still alive.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.PropertyChanged = null;
                this.SequenceChanged = null;

                if (sequenceChangedTimeupEventTriggerThread != null)
                {
                    if (sequenceChangedTimeupEventTriggerThread.IsAlive)
                    {
                        sequenceChangedTimeupEventTriggerThread.Abort();
                        sequenceChangedTimeupEventTriggerThread = null;
                    }
                }
            }
        }

        #endregion IDispoable
    }
}
