/*
 * Tests BaseThreadObj through CountingWorker, whose Run only counts calls with Interlocked.
 * WaitForRuns polls that count every 5 ms for up to 10 seconds before asserting. The tests cover
 * an interval worker across Pause and Resume, a zero interval that runs once, a default worker
 * that runs once per Wakeup, and a repeated Stop.
 */
using System;
using System.Diagnostics;
using System.Threading;
using MelsaVex.Helper.BaseThread;
using Xunit;

namespace SELSANIXHelper.Tests
{
    class CountingWorker : BaseThreadObj
    {
        public int Runs;

        public CountingWorker()
        {
        }

        public CountingWorker(int interval)
            : base(interval)
        {
        }

        public override void Run()
        {
            Interlocked.Increment(ref Runs);
        }

        public void WaitForRuns(int count)
        {
            DateTime deadline = DateTime.Now.AddSeconds(10);
            // Volatile.Read sees the increments made on the worker thread.
            while (Volatile.Read(ref Runs) < count && DateTime.Now < deadline)
            {
                Thread.Sleep(5);
            }
            Assert.True(Volatile.Read(ref Runs) >= count);
        }
    }

    public class WorkerThreadTests
    {
        [Fact]
        public void IntervalWorkerRunsRepeatedlyPausesAndResumes()
        {
            // An interval of 10 gives repeated runs; three are awaited before pausing.
            CountingWorker worker = new CountingWorker(10);
            worker.Start();
            worker.WaitForRuns(3);

            worker.Pause();
            Assert.Equal(BaseThreadObj.enumState.Suspended, worker.ThreadStateProperty);
            // The first sleep lets a run already in progress finish; the count must then stay flat
            // for 100 ms.
            Thread.Sleep(50);
            int paused = Volatile.Read(ref worker.Runs);
            Thread.Sleep(100);
            Assert.Equal(paused, Volatile.Read(ref worker.Runs));

            worker.Resume();
            worker.WaitForRuns(paused + 3);
            worker.Stop(BaseThreadObj.enumStopType.ALWAYS_WAITING);
            Assert.Equal(BaseThreadObj.enumState.Stopped, worker.ThreadStateProperty);
        }

        [Fact]
        public void ZeroIntervalRunsOnceAndDefaultRunsOncePerWakeup()
        {
            CountingWorker once = new CountingWorker(0);
            once.Start();
            once.WaitForRuns(1);
            once.Stop(BaseThreadObj.enumStopType.ALWAYS_WAITING);
            Assert.Equal(1, once.Runs);
            Assert.Equal(BaseThreadObj.enumState.Stopped, once.ThreadStateProperty);
            Stopwatch again = Stopwatch.StartNew();
            // Stopping an already stopped worker returns well before its 5000 ms timeout.
            once.Stop(5000);
            Assert.True(again.ElapsedMilliseconds < 2000);

            CountingWorker onWakeup = new CountingWorker();
            onWakeup.Start();
            onWakeup.WaitForRuns(1);
            // Without Wakeup, no second run comes within 100 ms.
            Thread.Sleep(100);
            Assert.Equal(1, Volatile.Read(ref onWakeup.Runs));
            onWakeup.Wakeup();
            onWakeup.WaitForRuns(2);
            onWakeup.Stop(BaseThreadObj.enumStopType.ALWAYS_WAITING);
            Assert.Equal(2, onWakeup.Runs);
            Assert.Equal(BaseThreadObj.enumState.Stopped, onWakeup.ThreadStateProperty);
        }
    }
}
