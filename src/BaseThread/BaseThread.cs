/*
 * Runs a subclass's Run override on a dedicated worker thread. Start creates the thread. The
 * thread calls OnStart, then either calls Run once (interval 0) or loops: it waits on the suspend
 * event, calls Run, then waits on the stop event for the interval. At the end it calls OnStop.
 * Stop, Wakeup, Pause and Resume steer that loop through a stop flag and three wait handles, and
 * Stop can wait for the stopped event that the base OnStop signals.
 */
using System.Threading;

namespace MelsaVex.Helper.BaseThread
{
    public class BaseThreadObj
    {
        /// <summary>
        /// Reported by ThreadStateProperty; it stays NotStarted until OnStart, Pause, Resume or
        /// OnStop assigns it.
        /// </summary>
        public enum enumState
        {
            NotStarted,
            Running,
            Stopped,
            Suspended
        }

        /// <summary>
        /// Values are passed to Stop(int) as the wait timeout: -1 waits without limit, 0 does not
        /// wait, and -2 returns without waiting.
        /// </summary>
        public enum enumStopType
        {
            DO_NOT_CARE = -2,
            ALWAYS_WAITING = -1,
            NOW = 0
        }

        private System.Threading.Thread m_hThread;
        /// <summary>
        /// Milliseconds between Run calls: -1 sleeps until Wakeup or Stop signals, and 0 runs once.
        /// </summary>
        private int m_nRoutineInterval = -1;
        private BaseThreadObj.enumState m_eThreadState;
        private System.Threading.ApartmentState m_eApartmentState = ApartmentState.Unknown;
        private System.Threading.ManualResetEvent m_evtThreadStopped;
        /// <summary>
        /// Set by Stop and never reset, so the loop ends after its current pass.
        /// </summary>
        private bool m_bStopped = false;
        /// <summary>
        /// Auto-reset, so a single Set cuts short one interval wait and is then consumed.
        /// </summary>
        private System.Threading.AutoResetEvent m_evtStopThread;
        /// <summary>
        /// Created signaled so the loop runs; Pause resets it to block the loop before its next
        /// Run.
        /// </summary>
        private System.Threading.EventWaitHandle m_evtSuspendThread;

        public BaseThreadObj.enumState ThreadStateProperty { get { return m_eThreadState; } }

        protected BaseThreadObj()
        {
            m_evtStopThread = new System.Threading.AutoResetEvent(false);
            m_evtSuspendThread = new System.Threading.EventWaitHandle(true, System.Threading.EventResetMode.ManualReset);
            m_evtThreadStopped = new System.Threading.ManualResetEvent(false);
        }//end BaseThreadObj

        protected BaseThreadObj(int nRoutineInterval)
        {
            // Any negative interval becomes -1, e.g. -5 gives -1, an unlimited wait between
            // passes.
            m_nRoutineInterval = (nRoutineInterval < 0 ? (-1) : nRoutineInterval);
            m_evtStopThread = new System.Threading.AutoResetEvent(false);
            m_evtSuspendThread = new System.Threading.EventWaitHandle(true, System.Threading.EventResetMode.ManualReset);
            m_evtThreadStopped = new System.Threading.ManualResetEvent(false);
            // The worker takes the creating thread's apartment state.
            m_eApartmentState = System.Threading.Thread.CurrentThread.GetApartmentState();
        }

        protected BaseThreadObj(int nRoutineInterval, System.Threading.ApartmentState eApartmentState)
        {
            m_nRoutineInterval = nRoutineInterval;
            m_evtStopThread = new System.Threading.AutoResetEvent(false);
            m_evtSuspendThread = new System.Threading.EventWaitHandle(true, System.Threading.EventResetMode.ManualReset);
            m_evtThreadStopped = new System.Threading.ManualResetEvent(false);
            m_eApartmentState = eApartmentState;
        }//end BaseThreadObj

        public void Start()
        {
            // The thread is created only once; later calls, even after Stop, do nothing because
            // m_hThread stays set.
            if (m_hThread == null)
            {
                m_hThread = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadProc));
                // SetApartmentState must precede Thread.Start, since it throws once the thread is
                // running.
                if (m_hThread.GetApartmentState() != m_eApartmentState)
                {
                    m_hThread.SetApartmentState(m_eApartmentState);
                }
                m_hThread.Start();
            }
        }//end Start

        private void ThreadProc()
        {
            OnStart();
            if (m_nRoutineInterval != 0)
            {
                while (!m_bStopped)
                {
                    // A paused loop blocks here; a loop released from a pause calls Run once more
                    // before it sees the stop flag.
                    m_evtSuspendThread.WaitOne();
                    Run();
                    // With an interval of 1000, Run starts about every second plus its own run
                    // time; a Set on the stop event returns early.
                    m_evtStopThread.WaitOne(m_nRoutineInterval, false);
                }//end while
            }
            else //run once
            {
                Run();
            }
            OnStop();
        }//end ThreadProc

        public void Stop(BaseThreadObj.enumStopType eStopType)
        {
            Stop((int)eStopType);
        }//end  Stop

        public void Stop(int nMillisecondsTimeout)
        {
            if (m_hThread != null)
            {
                // The flag is set before both events so the woken loop finds it true when it next
                // checks.
                m_bStopped = true;
                m_evtSuspendThread.Set();
                m_evtStopThread.Set();
                if (nMillisecondsTimeout == (int)BaseThreadObj.enumStopType.DO_NOT_CARE)
                {
                    return;
                }
                // If Run itself calls Stop on the worker, waiting would block on an event that is
                // set only after Run returns.
                if (System.Threading.Thread.CurrentThread.ManagedThreadId == m_hThread.ManagedThreadId)
                {
                    return;
                }
                // Waits for OnStop's signal up to the timeout; if the signal does not come in
                // time, the thread is aborted, so a timeout of 0 aborts any thread not yet
                // finished.
                if (!m_evtThreadStopped.WaitOne(nMillisecondsTimeout, false))
                {
                    m_hThread.Abort();
                }

            }
        }//end Stop

        /// <summary>
        /// Also lifts a pause, while ThreadStateProperty keeps the value Pause set.
        /// </summary>
        public void Wakeup()
        {
            m_evtSuspendThread.Set();
            m_evtStopThread.Set();
        }//end Wakeup

        /// <summary>
        /// Takes effect only at the next suspend wait; the current Run and interval wait complete
        /// first.
        /// </summary>
        public void Pause()
        {
            m_evtSuspendThread.Reset();
            m_eThreadState = enumState.Suspended;
        }//end Pause

        public void Resume()
        {
            m_evtSuspendThread.Set();
            m_eThreadState = enumState.Running;
        }//end Resume

        public virtual void OnStart()
        {
            m_eThreadState = enumState.Running;
        }//end onStart

        public virtual void Run()
        {
        }//end Run

        /// <summary>
        /// Overrides must call this base method, or Stop waits its full timeout for the stopped
        /// event.
        /// </summary>
        public virtual void OnStop()
        {
            m_eThreadState = enumState.Stopped;
            m_evtThreadStopped.Set();
        }//end onStop

    }//end class
}
