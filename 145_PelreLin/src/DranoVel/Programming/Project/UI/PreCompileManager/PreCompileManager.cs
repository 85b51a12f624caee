/*
 * Delays re-parsing of open data type editors until the current document stops changing. Each
 * change starts a background thread that waits until 500 ms pass without the shared stopwatch
 * being restarted. The thread then hands a parse of every open DUTViewModel editor to
 * DispatchHelper.BeginInvoke, and the build error list is cleared before each parse.
 */
using PelreLin.DranoVel.Programming.Project.UI.Module.DataType;
using PelreLin.DranoVel.Programming.TextEditor.TextParser;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace PelreLin.DranoVel.Programming.Project.UI.PreCompileManager
{
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[Export(typeof(PreCompileManager))]
	public class PreCompileManager
	{
		private Stopwatch precomplerStopwatch = new Stopwatch();
		private ILayoutManager layoutManager = null;
		private Thread precomplerThread = null;

		public PreCompileManager()
		{
			layoutManager = UIFrameworkManager.LayoutManager;
			precomplerThread = new Thread(TimerTick);
		}

		public void Layout_CurrentDocumentChanged(object sender, EventArgs e)
		{
			// A change while the wait loop is still active only restarts the stopwatch, which
			// extends the quiet period instead of starting a second thread.
			if (precomplerThread.ThreadState == System.Threading.ThreadState.Running || precomplerThread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
			{
				precomplerStopwatch.Restart();
				return;
			}

			precomplerThread = new Thread(TimerTick);
			precomplerThread.Start();
		}

		private void TimerTick()
		{
			try
			{
				if (layoutManager != null)
				{
					precomplerStopwatch.Restart();
					// The stopwatch is polled in 100 ms steps, so the parse is queued between 500
					// and about 600 ms after the last restart.
					while (precomplerStopwatch.ElapsedMilliseconds < 500)
					{
						Thread.Sleep(100);
					}
					precomplerStopwatch.Stop();
					DispatchHelper.BeginInvoke(OnParseAllOpenedEditors);
				}
			}
			catch (Exception)
			{
			}
		}

		private void OnParseAllOpenedEditors()
		{
			foreach (var doc in layoutManager.Layouts.OfType<IDocumentPanel>())
			{
				if (doc is DUTViewModel)
				{
					UIFrameworkManager.ErrorListManager.ClearItems(ErrorListType.Build);
					(((doc as DUTViewModel).TextualEditor.DataContext) as IParseCommand)?.ParseAndShowError();
				}
			}
		}
	}
}
