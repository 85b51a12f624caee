/*
 * Runs a fixed list of actions over and over on a background thread, with an optional delay
 * between passes. Start creates the thread and two events. Pause resets the pause event so the
 * loop blocks before its next pass. Stop sets both events, so even a paused loop wakes up and
 * exits.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    public class ThreadWorker
    {
        private Thread thread;
        private ManualResetEvent shutdownEvent;
        private ManualResetEvent pauseEvent;
        private IEnumerable<Action> actions;
        private volatile bool shouldRun;

        public bool IsAlive { get; private set; }
        public bool IsPause { get; private set; }

        /// <summary>
        /// A delay in milliseconds after each pass. With 0 the next pass starts at once.
        /// </summary>
        public int WaitMinisecond { get; set; }

        public ThreadWorker(IEnumerable<Action> actions, int waitMinisecond = 0)
        {
            this.actions = actions;
            WaitMinisecond = waitMinisecond;
            shouldRun = false;
            IsAlive = false;
            IsPause = false;
        }

        public ThreadWorker(Action action, int waitMinisecond=0)
        {
            actions = new List<Action>() { action };
            WaitMinisecond = waitMinisecond;
            shouldRun = false;
            IsAlive = false;
            IsPause = false;
        }

        public void ThreadJob()
        {
            // The loop keeps its own references to the events, so a later Start that replaces the
            // fields cannot revive a loop that was already told to stop.
            var pause = pauseEvent;
            var shutdown = shutdownEvent;
            while (shouldRun)
            {
                pause.WaitOne(Timeout.Infinite);

                // Checked after the pause wait because Stop also sets the pause event. Without
                // this check, a stopped worker that was paused would run one more pass.
                if (shutdown.WaitOne(0))
                {
                    break;
                }

                foreach (var action in actions)
                {
                    action();
                }

                // The predicate never becomes true, so this just waits out the timeout. For
                // example, 50 leaves about 50 ms between passes.
                SpinWait.SpinUntil(() => false, WaitMinisecond);

            }
        }

        public void Start()
        {
            shouldRun = true;
            if (IsAlive)
            {
                return;
            }
            thread = new Thread(ThreadJob);
            shutdownEvent = new ManualResetEvent(false);
            // The event is created signaled, so the first pass runs without waiting.
            pauseEvent = new ManualResetEvent(true);
            thread.IsBackground = true;
            thread.Start();
            IsAlive = true;
        }

        public void Pause()
        {
            if (!IsAlive || IsPause)
            {
                return;
            }

            pauseEvent.Reset();
            IsPause = true;
        }

        public void Resume()
        {
            if (!IsAlive || !IsPause)
            {
                return;
            }

            pauseEvent.Set();
            IsPause = false;
        }


        public void Stop()
        {
            shouldRun = false;
            if (!IsAlive) {
                return;
            }

            var stoppingThread = thread;
            shutdownEvent.Set();
            pauseEvent.Set();
            IsAlive = false;
            IsPause = false;
            // The join runs on a task so Stop returns at once. The field is cleared only if a new
            // Start has not already put another thread in it.
            Task.Factory.StartNew(() =>
            {
                stoppingThread.Join();
                Interlocked.CompareExchange(ref thread, null, stoppingThread);
            });
        }
    }
}
