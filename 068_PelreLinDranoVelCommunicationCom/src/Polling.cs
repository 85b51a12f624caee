/*
 * Runs a polling loop on a pool task that hands each step to an IPolling callback. Start or
 * StartTask creates a fresh shutdown event (unset) and pause event (set) and launches
 * DoMainAction. The loop blocks while paused, exits when shutdown is signalled, and otherwise
 * calls InitialSubAction or DoSubAction depending on IsInitialState, at roughly one-millisecond
 * intervals. Wait, Run and Stop steer the loop through the two events. The Invoke methods update
 * Progress and report a CommResult through OutDataEvent; all of them except the online one do so
 * on background tasks.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using PelreLin.DranoVel.IO;

    public class Polling<T>
    {
        #region PrivateProperty

        /// <summary>
        /// Used only through ToString, for log text and as the argument to InitialSubAction.
        /// </summary>
        private T curMainAction;
        private IPolling callBack;
        private ThreadState curThreadState;
        private ManualResetEvent? _shutdownEvent;
        private ManualResetEvent? _pauseEvent;
        #endregion

        #region  PublicProperty

        public Task PollingTask { get; set; }

        //execute thread action
        public T CurMainAction
        {
            get { return curMainAction; }
        }

        public ThreadState CurThreadState { get => curThreadState;  }

        /// <summary>
        /// Three states steer the loop: null runs nothing, true calls InitialSubAction on every
        /// pass, and false calls DoSubAction. Start and StartTask reset it to null, so the loop
        /// idles until a caller sets it.
        /// </summary>
        public bool? IsInitialState { get; set; }

        public Progress Progress { get; set; }

        public event Action<Progress> OnProgressEvent;

        /// <summary>
        /// Public delegate field that callers can overwrite; it is cleared after a finish report
        /// and on Dispose.
        /// </summary>
        public Action<ICommResult> OutDataEvent;


        public object Data { get; set; }

        public bool IsOnline { get; set; }

        public bool IsFirstOnline { get; set; }

        #endregion
        #region InitialEvent and call MainEvent

        public Polling(T curMainAction, IPolling callBack)
        {
            this.curMainAction = curMainAction;
            this.callBack = callBack;
            this.curThreadState = ThreadState.Stop;
            Progress = new Progress(0);
        }

        #endregion

        #region DoMainActionEvent

        public void DoMainAction(object mainActionID)
        {

            // Local copies let the loop keep using the events it was started with, even if a later
            // Start replaces the fields.
            ManualResetEvent? pauseEvent = _pauseEvent;
            ManualResetEvent? shutdownEvent = _shutdownEvent;

            while (true)
            {
                try
                {
                    // Blocks here only between steps; Wait resets this event, so a running
                    // sub-action finishes before the loop halts.
                    pauseEvent?.WaitOne(Timeout.Infinite);
                    if (shutdownEvent != null)
                    {
                        // A zero timeout checks the signal without blocking.
                        if (shutdownEvent.WaitOne(0))
                        {
                            break;
                        }
                    }

                    if (IsInitialState.HasValue)
                    {
                        if (IsInitialState is true)
                        {
                            callBack.InitialSubAction(CurMainAction.ToString());
                        }
                        else
                        {
                            callBack.DoSubAction();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception from the callback ends the loop after logging, and its events
                    // are then disposed; Start or StartTask is needed to poll again.
                    LogService.Error("Polling => DoMainAction:" + CurMainAction.ToString(), e);
                    break;
                }

                // The predicate is never true, so this spins or yields for about one millisecond,
                // pacing the loop.
                SpinWait.SpinUntil(() => false, 1);
            }

            // The loop owns the events it started with and disposes them on exit; the fields are
            // cleared only if they still hold those events, so a newer loop keeps its own.
            if (pauseEvent is not null)
            {
                Interlocked.CompareExchange(ref _pauseEvent, null, pauseEvent);
                pauseEvent.Close();
                pauseEvent.Dispose();
            }
            if (shutdownEvent is not null)
            {
                Interlocked.CompareExchange(ref _shutdownEvent, null, shutdownEvent);
                shutdownEvent.Close();
                shutdownEvent.Dispose();
            }
        }

        #endregion

        [Obsolete]
        public void InvokeAsyncOnProgressEvent(ProgressStatus progressStatus, int maxValue = 0)
        {
            if (Progress != null)
            {
                switch (progressStatus)
                {
                    case ProgressStatus.Begin:
                        Progress.Start(maxValue);
                        break;
                    case ProgressStatus.Running:
                        Progress.Increment();
                        break;
                    case ProgressStatus.Aborted:
                        Progress.ProgressStatus = ProgressStatus.Aborted;
                        break;
                    case ProgressStatus.Completed:
                        Progress.End();
                        break;
                    case ProgressStatus.None:
                        Progress.ProgressStatus = ProgressStatus.None;
                        break;
                    default:
                        Progress.ProgressStatus = ProgressStatus.None;
                        break;
                }

                if (OnProgressEvent != null)
                {
                    Task.Factory.StartNew(() =>
                    {
                        OnProgressEvent?.Invoke(Progress);
                    });
                }
            }
        }

        /// <summary>
        /// Applies the same Progress update, then raises OutDataEvent on a pool task for every
        /// status except None and Completed. A Completed report still moves Progress to its end.
        /// </summary>
        public void InvokeAsyncOnProgressEvent(ICommResult outputData, ProgressStatus progressStatus, int maxValue = 0)
        {
            if (Progress != null)
            {
                switch (progressStatus)
                {
                    case ProgressStatus.Begin:
                        Progress.Start(maxValue);
                        break;
                    case ProgressStatus.Running:
                        Progress.Increment();
                        break;
                    case ProgressStatus.Aborted:
                        Progress.ProgressStatus = ProgressStatus.Aborted;
                        break;
                    case ProgressStatus.Completed:
                        Progress.End();
                        break;
                    case ProgressStatus.None:
                        Progress.ProgressStatus = ProgressStatus.None;
                        break;
                    default:
                        Progress.ProgressStatus = ProgressStatus.None;
                        break;
                }

                // The handler runs later on another thread, so it may see Progress or OutDataEvent
                // already changed by later calls.
                Task.Factory.StartNew(() =>
                {
                    if (progressStatus is not ProgressStatus.None && progressStatus is not ProgressStatus.Completed)
                    {
                        OutDataEvent?.Invoke(outputData);
                    }
                });
            }
        }

        /// <summary>
        /// Marks the result as finished synchronously, then on a pool task reports it, records the
        /// event, and clears Data, Progress and OutDataEvent. After that, the progress methods do
        /// nothing until Progress is set again. A null result is still passed to the handler.
        /// </summary>
        public void InvokeAsyncOnFinishEvent(CommResult outputData, ResultStatus resultStatus)
        {
            if (outputData != null)
            {
                outputData.ProcessMgrState = ProcessMgrState.Finish;
                outputData.ResultStatus = resultStatus;
            }

            Task.Factory.StartNew(() =>
            {
                OutDataEvent?.Invoke(outputData);
                callBack.Record("Report the finish callBack event. MainAction: " + CurMainAction.ToString());

                Data = null;
                Progress = null;
                OutDataEvent = null;
            });
        }

        /// <summary>
        /// Runs on the calling thread, unlike the other reports. The result is delivered only while
        /// IsOnline is true, and any status other than Success sets IsOnline to false, so later
        /// online reports are dropped until a caller sets it back.
        /// </summary>
        public void InvokeAsyncOnlineEvent(CommResult outputData, ResultStatus resultStatus)
        {
            if (outputData != null)
            {
                outputData.ProcessMgrState = ProcessMgrState.Online;
                outputData.ResultStatus = resultStatus;
            }

            if (IsOnline)
            {
                OutDataEvent?.Invoke(outputData);
            }

            if (resultStatus != ResultStatus.Success)
            {
                IsOnline = false;
            }
        }

        #region Public Function

        [Obsolete]
        public void SubscribeProgressEvent(Action<Progress> onProgressEvent)
        {
            OnProgressEvent = onProgressEvent;
        }

        #region ExecuteAction
        /// <summary>
        /// Replaces the event fields without disposing the old ones; a loop still running holds its
        /// own copies and disposes them when it exits.
        /// </summary>
        public void Start()
        {
            IsInitialState = null;

            _shutdownEvent = new ManualResetEvent(false);
            _pauseEvent = new ManualResetEvent(true);

            PollingTask = Task.Factory.StartNew(() =>
            {
                DoMainAction(CurMainAction);
            });
        }

        /// <summary>
        /// Unlike Start, this closes and disposes the events currently held in the fields before
        /// creating new ones.
        /// </summary>
        public void StartTask()
        {
            IsInitialState = null;

            if (_shutdownEvent is not null)
            {
                _shutdownEvent.Close();
                _shutdownEvent.Dispose();
                _shutdownEvent = null;
            }
            if (_pauseEvent is not null)
            {
                _pauseEvent.Close();
                _pauseEvent.Dispose();
                _pauseEvent = null;
            }
            _shutdownEvent = new ManualResetEvent(false);
            _pauseEvent = new ManualResetEvent(true);

            PollingTask = Task.Factory.StartNew(() =>
            {
                DoMainAction(CurMainAction);
            });
        }

        /// <summary>
        /// Resetting the pause event halts the loop at the top of its next pass.
        /// </summary>
        public void Wait()
        {
            curThreadState = ThreadState.Waiting;
            callBack.Record(typeof(T).Name + ": " + CurMainAction.ToString() + ", Status: Wait!");
            _pauseEvent?.Reset();
        }

        public void Run()
        {
            curThreadState = ThreadState.Running;
            callBack.Record(typeof(T).Name + ": " + CurMainAction.ToString() + ", Status: Run!");
            _pauseEvent?.Set();
        }

        /// <summary>
        /// Runs both callbacks once on the calling thread, whatever IsInitialState is.
        /// </summary>
        public void StartMainActionWithOutTask()
        {
            callBack.InitialSubAction(CurMainAction.ToString());
            callBack.DoSubAction();
        }

        /// <summary>
        /// Setting the pause event as well wakes a paused loop so it can see the shutdown signal
        /// and exit.
        /// </summary>
        public void Stop()
        {
            curThreadState = ThreadState.Stop;

            _shutdownEvent?.Set();
            _pauseEvent?.Set();
        }
        #endregion

        #endregion


        #region IDisposable
        ~Polling()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Drops references and then stops the loop; the events themselves are disposed by the loop
        /// as it exits.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            callBack = null;
            Data = null;
            Progress = null;
            OutDataEvent = null;
            Stop();
        }
        #endregion
    }
}
