using System.Threading;
using PelreLin.DranoVel.Plc.Function.Oscilloscope;
using Xunit;

namespace Plc.Tests
{
    /// <summary>The oscilloscope's worker thread (the data logger's SD card writer runs on it).</summary>
    public class ThreadWorkerTests
    {
        [Fact]
        public void StartRightAfterStop_KeepsTheWorkerRunning()
        {
            int rounds = 0;
            var worker = new ThreadWorker(() => Interlocked.Increment(ref rounds), 1);
            worker.Start();
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref rounds) > 0, 5000));

            worker.Stop();
            worker.Start();
            Thread.Sleep(300);

            Assert.True(worker.IsAlive);
            int before = Volatile.Read(ref rounds);
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref rounds) > before, 5000));
            worker.Stop();
        }
    }
}
