/*
 * Shows a modal wait window on its own STA background thread, so the window stays responsive while
 * the calling thread works. Start and Stop are the static entry points, and the single instance,
 * created lazily with double-checked locking, owns the thread. A static flag stops a second Start
 * from opening another window until Stop is called. Stop closes the window through its own
 * dispatcher, which ends ShowDialog and lets the thread finish.
 */
using System;
using System.Threading;

namespace SOLVEZA
{
    public class CustomWait
    {
        private static CustomWait _instance;
        private static readonly object syncLock = new Object();
        /// <summary>
        /// True until Start runs and again after Stop; IsWorking also checks it, so IsRunning
        /// reports false once Stop has been called.
        /// </summary>
        private static bool B_WINDOW_CLOSED = true;

        private CustomWait() { }

        public static CustomWait Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncLock)
                    {
                        if (_instance == null)
                            _instance = new CustomWait();
                    }
                }
                return _instance;
            }
        }

        static private WaitWindow waitWinow;
        private Thread waitThread;
        static public void Start()
        {
            if (B_WINDOW_CLOSED == false)
                return;
            Instance.CreateWaitWindow();
            B_WINDOW_CLOSED = false;
        }
        static public void Stop()
        {
            // Gives the wait thread time to create its window; closing also waits until the window
            // exists or the wait thread has ended.
            Thread.Sleep(100);
            Instance.CloseWaitWindow();
            B_WINDOW_CLOSED = true;
        }
        static public bool IsRunning()
        {
            return Instance.IsWorking();
        }

        public void CreateWaitWindow()
        {
            waitWinow = null;
            waitThread = new Thread(ShowWaitWindow);
            // WPF windows require an STA thread. IsBackground lets the process exit even if the
            // window is still open.
            waitThread.SetApartmentState(ApartmentState.STA);
            waitThread.IsBackground = true;
            waitThread.Start();
            Thread.Sleep(100);
        }
        private void ShowWaitWindow()
        {
            try
            {
                waitWinow = new WaitWindow();
                waitWinow.ShowDialog();
            }
            catch(Exception ex)
            {
                if (waitWinow != null)
                    waitWinow.Close();
                // ResetAbort cancels an abort, so the thread ends normally instead of rethrowing
                // the abort.
                if (ex is ThreadAbortException)
                    Thread.ResetAbort();
            }
        }
        private void CloseWaitWindow()
        {
            Thread thread = waitThread;
            if (thread != null)
                SpinWait.SpinUntil(() => waitWinow != null || !thread.IsAlive);
            WaitWindow window = waitWinow;
            if (window == null)
                return;
            // The window belongs to the wait thread, so it must be closed through its Dispatcher
            // and not from the caller's thread.
            window.Dispatcher.BeginInvoke((Action)delegate { window.Close(); });
        }

        private bool IsWorking()
        {
            if (B_WINDOW_CLOSED || null == waitThread)
                return false;
            // Any state without the Stopped bit, including not yet started or sleeping, counts as
            // running.
            if ((waitThread.ThreadState & ThreadState.Stopped) == 0)
                return true;
            return false;
        }
    }
}
