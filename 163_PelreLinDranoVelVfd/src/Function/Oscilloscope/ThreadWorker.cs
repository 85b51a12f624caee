/*
 * Runs a list of actions over and over on one background thread: each pass runs every action in
 * order and then waits WaitMinisecond milliseconds. Start creates the thread and two events. Pause
 * and Resume close and open the pause event, which the loop waits on at the top of each pass. Stop
 * sets the shutdown event and also opens the pause event, so a paused loop wakes, sees the
 * shutdown and exits. Pause and Resume do nothing until Start has run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
	public class ThreadWorker
	{
		public bool IsAlive { get; private set; }

		public bool IsPause { get; private set; }

		public int WaitMinisecond { get; set; }

		private Thread thread;

		private ManualResetEvent shutdownEvent;

		private ManualResetEvent pauseEvent;

		private IEnumerable<Action> actions;

		/// <summary>
		/// The worker thread reads this flag once per pass. It is volatile so that writes made by
		/// Start and Stop on other threads are seen.
		/// </summary>
		private volatile bool shouldRun;

		/// <summary>
		/// 多個執行緒。
		/// </summary>
		/// <param name="actions">要執行的多個動作。</param>
		/// <param name="waitMinisecond">每個動作之間等待的時間。</param>
		public ThreadWorker(IEnumerable<Action> actions, int waitMinisecond = 0)
		{
			this.actions = actions;
			this.WaitMinisecond = waitMinisecond;
			this.shouldRun = false;
			this.IsAlive = false;
			this.IsPause = false;
		}

		/// <summary>
		/// 單個執行緒。
		/// </summary>
		/// <param name="action">要執行的動作。</param>
		/// <param name="waitMinisecond">每個動作之間等待的時間。</param>
		public ThreadWorker(Action action, int waitMinisecond = 0)
		{
			this.actions = new List<Action>() { action };
			this.WaitMinisecond = waitMinisecond;
			this.shouldRun = false;
			this.IsAlive = false;
			this.IsPause = false;
		}

		public void ThreadJob()
		{
			// The events are copied to locals because a later Start replaces the fields. The old
			// loop keeps waiting on its own events.
			var pause = this.pauseEvent;
			var shutdown = this.shutdownEvent;
			while (shouldRun)
			{
				pause.WaitOne(Timeout.Infinite);
				// A Start can set shouldRun back to true while an old thread is still running.
				// This check on the old thread's own shutdown event still ends that thread.
				if (shutdown.WaitOne(0))
				{
					break;
				}

				foreach (var action in actions)
				{
					action();
				}
				// The predicate is never true, so this just waits the full WaitMinisecond. With 0
				// it returns at once.
				SpinWait.SpinUntil(() => false, WaitMinisecond);
			}
		}

		public void Start()
		{
			this.shouldRun = true;
			if (this.IsAlive)
			{
				return;
			}
			this.thread = new Thread(ThreadJob);
			this.shutdownEvent = new ManualResetEvent(false);
			// The pause event starts signaled, so the loop runs at once and is not paused.
			this.pauseEvent = new ManualResetEvent(true);
			this.thread.IsBackground = true;
			this.thread.Start();
			this.IsAlive = true;
		}

		public void Pause()
		{
			if (!this.IsAlive || this.IsPause)
			{
				return;
			}
			this.pauseEvent.Reset();
			this.IsPause = true;
		}

		public void Resume()
		{
			if (!this.IsAlive || !this.IsPause)
			{
				return;
			}
			this.pauseEvent.Set();
			this.IsPause = false;
		}

		public void Stop()
		{
			this.shouldRun = false;
			if (!this.IsAlive)
			{
				return;
			}
			var stoppingThread = this.thread;
			this.shutdownEvent.Set();
			this.pauseEvent.Set();
			this.IsAlive = false;
			this.IsPause = false;
			// The join runs on a pool task so Stop returns at once; the current pass still ends
			// on the old thread.
			Task.Factory.StartNew(() =>
			{
				stoppingThread.Join();
				// The field is cleared only if it still holds the stopped thread, so a thread made
				// by a later Start is kept.
				Interlocked.CompareExchange(ref this.thread, null, stoppingThread);
			});

		}

		public void Abort()
		{
			if (this.thread != null && this.thread.IsAlive)
			{
				this.thread.Abort();
				this.thread = null;
				this.IsAlive = false;
				this.IsPause = false;
			}
		}
	}
}
